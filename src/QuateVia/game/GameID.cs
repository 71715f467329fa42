namespace QuateVia.game
{
    /// <summary>
    /// The game profiles. Values are fixed: an extended ID is EXT_BASE_ID plus the ID of the
    /// ladder profile (SARA..LEO) it extends, and no base ID lies in EXT_BASE_ID..EXT_MAX_ID.
    /// </summary>
    public enum GameID
    {
        Ekapeli = 0,
        EkapeliRibbit = 1,
        QuateVia = 2,
        LetterSounds = 3,
        QuateViaIntro = 4,
        Graphocup = 5,
        Graphocup2018 = 6,
        Ekapeli2016 = 7,
        Kimallus2017 = 8,
        GGDemo = 9,
        ItemTest = 10,
        DemoTablet = 11,
        Sanatreeni = 12,
        SanatreeniEnglish = 13,
        SARA = 20,
        MIINA = 21,
        SINI = 22,
        AARNE = 23,
        EELI = 24,
        LEO = 25,
        EXT_BASE_ID = 1000,
        EXT_MAX_ID = EXT_BASE_ID + LEO
    }
}
