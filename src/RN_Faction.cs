/*
 * Holds one faction's state and colours and prints them to the log; the colour name goes through
 * RN_Dizgi, so it prints in the current language.
 */
using UnityEngine;

public class RN_Faction : MonoBehaviour
{
    // -1 ends a faction list.
    public int id;
    public int iColorID;
    public bool bIsAi;
    public bool bIsDefeated;
    public bool bDestinedToFail;
    public Color normalColor;
    public RN_Dizgi dzgColorName;

    public void Print()
    {
        print("Faction id: " + id + " colorID: " + iColorID + " AI: " + bIsAi + " defeated: " + bIsDefeated
            + " destinedToFail: " + bDestinedToFail + " color: " + normalColor + " name: " + dzgColorName.s);
    }
}
