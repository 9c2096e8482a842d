// Stand-in for Unity's UI (UnityEngine.UI): an image whose colour is its only state; the console
// gets a line when it turns fully opaque or fully clear (a screen fade).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        Color value;
        public Color color
        {
            get => value;
            set
            {
                if ((value.a >= 1 || value.a <= 0) && value.a != this.value.a) Host.Show($"[{gameObject.name}] " + (value.a >= 1 ? "opaque" : "clear"));
                this.value = value;
            }
        }
    }
}
