/*
 * Maps readable names to one-character strings for a single icon font, so code can show a glyph by
 * using a member's value as text while the view's font is set to that font. Most values are
 * escapes in the Unicode Private Use Area, which only a font that defines them draws as icons. The
 * rest are plain ASCII letters, digits and three punctuation marks. Nothing is computed or shared
 * at run time: every member is a compile-time constant, and callers read them in any order.
 */
namespace Brirevia.Essentials.Xam.Resources
{
    /// <summary>
    /// Being static, the class can't be instantiated or hold instance state. Each member is a const
    /// string, so its value is copied into every calling assembly at compile time, and a changed
    /// value reaches those callers only after they are rebuilt. Members keep case-insensitive
    /// alphabetical order, with a lowercase letter just before its capital (a, A, AddressBook), so
    /// a new icon belongs where its name sorts.
    /// </summary>
    public static class FA5FreeRegular400IconFont
    {
        /// <summary>
        /// C# identifiers are case-sensitive, so a and A are separate members and must be referred
        /// to with the exact case. Their values are the ordinary letters, so they show whatever
        /// glyph the font draws for that letter.
        /// </summary>
        public const string a = "a";
        public const string A = "A";
        public const string AddressBook = "\uF2B9";
        public const string AddressCard = "\uF2BB";
        public const string Angry = "\uF556";
        public const string ArrowAltCircleDown = "\uF358";
        public const string ArrowAltCircleLeft = "\uF359";
        public const string ArrowAltCircleRight = "\uF35A";
        public const string ArrowAltCircleUp = "\uF35B";
        public const string b = "b";
        public const string B = "B";
        public const string Bell = "\uF0F3";
        public const string BellSlash = "\uF1F6";
        public const string Bookmark = "\uF02E";
        public const string Building = "\uF1AD";
        public const string c = "c";
        public const string C = "C";
        public const string Calendar = "\uF133";
        public const string CalendarAlt = "\uF073";
        public const string CalendarCheck = "\uF274";
        public const string CalendarMinus = "\uF272";
        public const string CalendarPlus = "\uF271";
        public const string CalendarTimes = "\uF273";
        public const string CaretSquareDown = "\uF150";
        public const string CaretSquareLeft = "\uF191";
        public const string CaretSquareRight = "\uF152";
        public const string CaretSquareUp = "\uF151";
        public const string ChartBar = "\uF080";
        public const string CheckCircle = "\uF058";
        public const string CheckSquare = "\uF14A";
        public const string Circle = "\uF111";
        public const string Clipboard = "\uF328";
        public const string Clock = "\uF017";
        public const string Clone = "\uF24D";
        public const string ClosedCaptioning = "\uF20A";
        public const string Comment = "\uF075";
        public const string CommentAlt = "\uF27A";
        public const string CommentDots = "\uF4AD";
        public const string Comments = "\uF086";
        public const string Compass = "\uF14E";
        public const string Copy = "\uF0C5";
        public const string Copyright = "\uF1F9";
        public const string CreditCard = "\uF09D";
        public const string d = "d";
        public const string D = "D";
        public const string Dizzy = "\uF567";
        public const string DotCircle = "\uF192";
        public const string e = "e";
        public const string E = "E";
        public const string Edit = "\uF044";
        /// <summary>
        /// Digits take word names, Zero to Nine, since an identifier can't begin with a digit. They
        /// sort by those words, so Eight sits between Edit and Envelope rather than with the other
        /// digits.
        /// </summary>
        public const string Eight = "8";
        public const string Envelope = "\uF0E0";
        public const string EnvelopeOpen = "\uF2B6";
        public const string Eye = "\uF06E";
        public const string EyeSlash = "\uF070";
        public const string f = "f";
        public const string F = "F";
        public const string File = "\uF15B";
        public const string FileAlt = "\uF15C";
        public const string FileArchive = "\uF1C6";
        public const string FileAudio = "\uF1C7";
        public const string FileCode = "\uF1C9";
        public const string FileExcel = "\uF1C3";
        public const string FileImage = "\uF1C5";
        public const string FilePdf = "\uF1C1";
        public const string FilePowerpoint = "\uF1C4";
        public const string FileVideo = "\uF1C8";
        public const string FileWord = "\uF1C2";
        public const string Five = "5";
        public const string Flag = "\uF024";
        public const string Flushed = "\uF579";
        public const string Folder = "\uF07B";
        public const string FolderOpen = "\uF07C";
        public const string FontAwesomeLogoFull = "\uF4E6";
        public const string Four = "4";
        public const string Frown = "\uF119";
        public const string FrownOpen = "\uF57A";
        public const string Futbol = "\uF1E3";
        public const string g = "g";
        public const string G = "G";
        public const string Gem = "\uF3A5";
        public const string Grimace = "\uF57F";
        /// <summary>
        /// The thirteen Grin values run consecutively from U+F580 to U+F58C in name order, but the
        /// Star pair below shows that related names don't generally share neighboring code points.
        /// </summary>
        public const string Grin = "\uF580";
        public const string GrinAlt = "\uF581";
        public const string GrinBeam = "\uF582";
        public const string GrinBeamSweat = "\uF583";
        public const string GrinHearts = "\uF584";
        public const string GrinSquint = "\uF585";
        public const string GrinSquintTears = "\uF586";
        public const string GrinStars = "\uF587";
        public const string GrinTears = "\uF588";
        public const string GrinTongue = "\uF589";
        public const string GrinTongueSquint = "\uF58A";
        public const string GrinTongueWink = "\uF58B";
        public const string GrinWink = "\uF58C";
        public const string h = "h";
        public const string H = "H";
        public const string HandLizard = "\uF258";
        public const string HandPaper = "\uF256";
        public const string HandPeace = "\uF25B";
        public const string HandPointDown = "\uF0A7";
        public const string HandPointer = "\uF25A";
        public const string HandPointLeft = "\uF0A5";
        public const string HandPointRight = "\uF0A4";
        public const string HandPointUp = "\uF0A6";
        public const string HandRock = "\uF255";
        public const string HandScissors = "\uF257";
        public const string Handshake = "\uF2B5";
        public const string HandSpock = "\uF259";
        public const string Hdd = "\uF0A0";
        public const string Heart = "\uF004";
        public const string Hospital = "\uF0F8";
        public const string Hourglass = "\uF254";
        /// <summary>
        /// Hyphen, Period and Space are the only non-alphanumeric ASCII values. Because every
        /// member is a constant, they can be joined at compile time: One + Period + Space + Star is
        /// a constant four-character string, "1. " followed by U+F005.
        /// </summary>
        public const string Hyphen = "-";
        public const string i = "i";
        public const string I = "I";
        public const string IdBadge = "\uF2C1";
        public const string IdCard = "\uF2C2";
        public const string Image = "\uF03E";
        public const string Images = "\uF302";
        public const string j = "j";
        public const string J = "J";
        public const string k = "k";
        public const string K = "K";
        public const string Keyboard = "\uF11C";
        public const string Kiss = "\uF596";
        public const string KissBeam = "\uF597";
        public const string KissWinkHeart = "\uF598";
        public const string l = "l";
        public const string L = "L";
        public const string Laugh = "\uF599";
        public const string LaughBeam = "\uF59A";
        public const string LaughSquint = "\uF59B";
        public const string LaughWink = "\uF59C";
        public const string Lemon = "\uF094";
        public const string LifeRing = "\uF1CD";
        public const string Lightbulb = "\uF0EB";
        public const string ListAlt = "\uF022";
        public const string m = "m";
        public const string M = "M";
        public const string Map = "\uF279";
        public const string Meh = "\uF11A";
        public const string MehBlank = "\uF5A4";
        public const string MehRollingEyes = "\uF5A5";
        public const string MinusSquare = "\uF146";
        public const string MoneyBillAlt = "\uF3D1";
        public const string Moon = "\uF186";
        public const string n = "n";
        public const string N = "N";
        public const string Newspaper = "\uF1EA";
        public const string Nine = "9";
        public const string o = "o";
        public const string O = "O";
        public const string ObjectGroup = "\uF247";
        public const string ObjectUngroup = "\uF248";
        public const string One = "1";
        public const string p = "p";
        public const string P = "P";
        public const string PaperPlane = "\uF1D8";
        public const string PauseCircle = "\uF28B";
        public const string Period = ".";
        public const string PlayCircle = "\uF144";
        public const string PlusSquare = "\uF0FE";
        public const string q = "q";
        public const string Q = "Q";
        public const string QuestionCircle = "\uF059";
        public const string r = "r";
        public const string R = "R";
        public const string Registered = "\uF25D";
        public const string s = "s";
        public const string S = "S";
        public const string SadCry = "\uF5B3";
        public const string SadTear = "\uF5B4";
        public const string Save = "\uF0C7";
        public const string Seven = "7";
        public const string ShareSquare = "\uF14D";
        public const string Six = "6";
        public const string Smile = "\uF118";
        public const string SmileBeam = "\uF5B8";
        public const string SmileWink = "\uF4DA";
        public const string Snowflake = "\uF2DC";
        /// <summary>
        /// Space is the ordinary U+0020 character, for use between an icon and a letter in one
        /// string. No member is empty and each value is exactly one character, so each member adds
        /// exactly one character to a concatenation.
        /// </summary>
        public const string Space = " ";
        public const string Square = "\uF0C8";
        public const string Star = "\uF005";
        /// <summary>
        /// Star is U+F005 but StarHalf is U+F089, so values can't be derived from one another by
        /// arithmetic, and each must be copied exactly as listed.
        /// </summary>
        public const string StarHalf = "\uF089";
        public const string StickyNote = "\uF249";
        public const string StopCircle = "\uF28D";
        public const string Sun = "\uF185";
        public const string Surprise = "\uF5C2";
        public const string t = "t";
        public const string T = "T";
        public const string Three = "3";
        public const string ThumbsDown = "\uF165";
        public const string ThumbsUp = "\uF164";
        public const string TimesCircle = "\uF057";
        public const string Tired = "\uF5C8";
        public const string TrashAlt = "\uF2ED";
        public const string Two = "2";
        public const string u = "u";
        public const string U = "U";
        public const string User = "\uF007";
        public const string UserCircle = "\uF2BD";
        public const string v = "v";
        public const string V = "V";
        public const string w = "w";
        public const string W = "W";
        public const string WindowClose = "\uF410";
        public const string WindowMaximize = "\uF2D0";
        public const string WindowMinimize = "\uF2D1";
        public const string WindowRestore = "\uF2D2";
        public const string x = "x";
        public const string X = "X";
        public const string y = "y";
        public const string Y = "Y";
        public const string z = "z";
        public const string Z = "Z";
        /// <summary>
        /// Zero sorts after z and Z because it is compared as the word Zero. Its value is the
        /// character "0", not a number, so it can be concatenated into text but not used in
        /// arithmetic without parsing.
        /// </summary>
        public const string Zero = "0";
    }
}
