/// <summary>
/// A text in both languages. s gives the one RN_Language holds when it is read.
/// </summary>
public struct RN_Dizgi
{
    private string strEnglish;
    private string strTurkish;

    public void Set(string english, string turkish)
    {
        strEnglish = english;
        strTurkish = turkish;
    }

    public string s
    {
        get { return RN_Language.IsEnglish() ? strEnglish : strTurkish; }
    }
}
