// Stand-in for TextMeshPro (TMPro): a text that, when shown, is written to the console with the
// name of the object it stands over.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        string value = "";
        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (value != "") Host.Show(transform.parent.gameObject.name + ": " + value);
            }
        }
    }
}
