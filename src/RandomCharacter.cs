/*
 * Each SetX coroutine passes its fixed NPC id and look to Dress, which overwrites npcID and equip
 * and ends one frame later: SetTakumi(c, 2) gives npcID 7 and equip takumi_body_2, takumi_cloth_2.
 * CopyEquip hands the target its own array.
 */
using System.Collections;
using UnityEngine;

// Dresses characters: the unique NPCs as the variant that a story asks for.
public class RandomCharacter : MonoBehaviour
{
    public IEnumerator SetReika(CommonStates c, int variant) => Dress(c, 5, "reika", variant);
    public IEnumerator SetTakumi(CommonStates c, int variant) => Dress(c, 7, "takumi", variant);
    public IEnumerator SetKeigo(CommonStates c, int variant) => Dress(c, 8, "keigo", variant);
    public IEnumerator SetGiant(CommonStates c, int variant) => Dress(c, 110, "giant", variant);

    public void CopyEquip(CommonStates from, CommonStates to) => to.equip = (string[])from.equip.Clone();

    IEnumerator Dress(CommonStates c, int npcID, string look, int variant)
    {
        c.npcID = npcID;
        c.equip = new[] { look + "_body_" + variant, look + "_cloth_" + variant };
        yield return null;
    }
}
