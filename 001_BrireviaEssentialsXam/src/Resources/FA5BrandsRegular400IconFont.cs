using System;

namespace Brirevia.Essentials.Xam.Resources
{
    /// <summary>
    /// Static, so it cannot be instantiated and serves only as a namespace for the constants below.
    /// The members are mostly in alphabetical order, grouped under each initial letter, which makes
    /// a repeated name easy to spot; the C# compiler rejects a duplicate name in the same class
    /// anyway.
    /// </summary>
    public static class FA5BrandsRegular400IconFont
    {
        /// <summary>
        /// Each letter group starts with a lowercase and an uppercase one-letter member whose
        /// values are exactly the letters in their names, here "a" and "A". C# identifiers are
        /// case-sensitive, so a and A are separate members that can exist side by side.
        /// </summary>
        public const String a = "a";

        public const String A = "A";

        public const String AccessibleIcon = "\uf368";

        public const String Accusoft = "\uf369";

        public const String AcquisitionsIncorporated = "\uf6af";

        public const String Adn = "\uf170";

        public const String Adobe = "\uf778";

        public const String Adversal = "\uf36a";

        public const String Affiliatetheme = "\uf36b";

        public const String Airbnb = "\uf834";

        public const String Algolia = "\uf36c";

        public const String Alipay = "\uf642";

        public const String Amazon = "\uf270";

        public const String AmazonPay = "\uf42c";

        public const String Amilia = "\uf36d";

        public const String Android = "\uf17b";

        public const String Angellist = "\uf209";

        public const String Angrycreative = "\uf36e";

        public const String Angular = "\uf420";

        public const String Apper = "\uf371";

        public const String Apple = "\uf179";

        public const String ApplePay = "\uf415";

        public const String AppStore = "\uf36f";

        public const String AppStoreIos = "\uf370";

        public const String Artstation = "\uf77a";

        public const String Asymmetrik = "\uf372";

        public const String Atlassian = "\uf77b";

        public const String Audible = "\uf373";

        public const String Autoprefixer = "\uf41c";

        public const String Avianex = "\uf374";

        public const String Aviato = "\uf421";

        public const String Aws = "\uf375";

        public const String b = "b";

        public const String B = "B";

        public const String Bandcamp = "\uf2d5";

        public const String BattleNet = "\uf835";

        public const String Behance = "\uf1b4";

        public const String BehanceSquare = "\uf1b5";

        public const String Bimobject = "\uf378";

        public const String Bitbucket = "\uf171";

        public const String Bitcoin = "\uf379";

        public const String Bity = "\uf37a";

        public const String Blackberry = "\uf37b";

        public const String BlackTie = "\uf27e";

        public const String Blogger = "\uf37c";

        public const String BloggerB = "\uf37d";

        public const String Bluetooth = "\uf293";

        public const String BluetoothB = "\uf294";

        public const String Bootstrap = "\uf836";

        public const String Btc = "\uf15a";

        public const String Buffer = "\uf837";

        public const String Buromobelexperte = "\uf37f";

        public const String BuyNLarge = "\uf8a6";

        public const String Buysellads = "\uf20d";

        public const String c = "c";

        public const String C = "C";

        public const String CanadianMapleLeaf = "\uf785";

        public const String CcAmazonPay = "\uf42d";

        public const String CcAmex = "\uf1f3";

        public const String CcApplePay = "\uf416";

        public const String CcDinersClub = "\uf24c";

        public const String CcDiscover = "\uf1f2";

        public const String CcJcb = "\uf24b";

        public const String CcMastercard = "\uf1f1";

        public const String CcPaypal = "\uf1f4";

        public const String CcStripe = "\uf1f5";

        public const String CcVisa = "\uf1f0";

        public const String Centercode = "\uf380";

        public const String Centos = "\uf789";

        public const String Chrome = "\uf268";

        public const String Chromecast = "\uf838";

        public const String Cloudscale = "\uf383";

        public const String Cloudsmith = "\uf384";

        public const String Cloudversify = "\uf385";

        public const String Codepen = "\uf1cb";

        public const String Codiepie = "\uf284";

        public const String Confluence = "\uf78d";

        public const String Connectdevelop = "\uf20e";

        public const String Contao = "\uf26d";

        public const String CottonBureau = "\uf89e";

        public const String Cpanel = "\uf388";

        public const String CreativeCommons = "\uf25e";

        public const String CreativeCommonsBy = "\uf4e7";

        public const String CreativeCommonsNc = "\uf4e8";

        public const String CreativeCommonsNcEu = "\uf4e9";

        public const String CreativeCommonsNcJp = "\uf4ea";

        public const String CreativeCommonsNd = "\uf4eb";

        public const String CreativeCommonsPd = "\uf4ec";

        public const String CreativeCommonsPdAlt = "\uf4ed";

        public const String CreativeCommonsRemix = "\uf4ee";

        public const String CreativeCommonsSa = "\uf4ef";

        public const String CreativeCommonsSampling = "\uf4f0";

        public const String CreativeCommonsSamplingPlus = "\uf4f1";

        public const String CreativeCommonsShare = "\uf4f2";

        public const String CreativeCommonsZero = "\uf4f3";

        public const String CriticalRole = "\uf6c9";

        public const String Css3 = "\uf13c";

        public const String Css3Alt = "\uf38b";

        public const String Cuttlefish = "\uf38c";

        public const String d = "d";

        public const String D = "D";

        public const String Dailymotion = "勒";

        public const String DAndD = "\uf38d";

        public const String DAndDBeyond = "\uf6ca";

        public const String Dashcube = "\uf210";

        public const String Delicious = "\uf1a5";

        public const String Deploydog = "\uf38e";

        public const String Deskpro = "\uf38f";

        public const String Dev = "\uf6cc";

        public const String Deviantart = "\uf1bd";

        public const String Dhl = "\uf790";

        public const String Diaspora = "\uf791";

        public const String Digg = "\uf1a6";

        public const String DigitalOcean = "\uf391";

        public const String Discord = "\uf392";

        public const String Discourse = "\uf393";

        public const String Dochub = "\uf394";

        public const String Docker = "\uf395";

        public const String Draft2digital = "\uf396";

        public const String Dribbble = "\uf17d";

        public const String DribbbleSquare = "\uf397";

        public const String Dropbox = "\uf16b";

        public const String Drupal = "\uf1a9";

        public const String Dyalog = "\uf399";

        public const String e = "e";

        public const String E = "E";

        public const String Earlybirds = "\uf39a";

        public const String Ebay = "\uf4f4";

        public const String Edge = "\uf282";

        /// <summary>
        /// The digit entries (Zero through Nine, scattered alphabetically among the other names)
        /// hold the plain ASCII digit characters spelled out by their names. Eight is the string
        /// "8", not the number 8, so it can be used as text in the same way as the other members.
        /// </summary>
        public const String Eight = "8";

        public const String Elementor = "\uf430";

        public const String Ello = "\uf5f1";

        public const String Ember = "\uf423";

        public const String Empire = "\uf1d1";

        public const String Envira = "\uf299";

        public const String Erlang = "\uf39d";

        public const String Ethereum = "\uf42e";

        public const String Etsy = "\uf2d7";

        public const String Evernote = "\uf839";

        public const String Expeditedssl = "\uf23e";

        public const String f = "f";

        public const String F = "F";

        public const String Facebook = "\uf09a";

        public const String FacebookF = "\uf39e";

        public const String FacebookMessenger = "\uf39f";

        public const String FacebookSquare = "\uf082";

        public const String FantasyFlightGames = "\uf6dc";

        public const String Fedex = "\uf797";

        public const String Fedora = "\uf798";

        public const String Figma = "\uf799";

        public const String Firefox = "\uf269";

        public const String FirefoxBrowser = "龜";

        public const String Firstdraft = "\uf3a1";

        public const String FirstOrder = "\uf2b0";

        public const String FirstOrderAlt = "\uf50a";

        public const String Five = "5";

        public const String Flickr = "\uf16e";

        public const String Flipboard = "\uf44d";

        public const String Fly = "\uf417";

        public const String FontAwesome = "\uf2b4";

        public const String FontAwesomeAlt = "\uf35c";

        public const String FontAwesomeFlag = "\uf425";

        public const String FontAwesomeLogoFull = "\uf4e6";

        public const String Fonticons = "\uf280";

        public const String FonticonsFi = "\uf3a2";

        public const String FortAwesome = "\uf286";

        public const String FortAwesomeAlt = "\uf3a3";

        public const String Forumbee = "\uf211";

        public const String Four = "4";

        public const String Foursquare = "\uf180";

        public const String Freebsd = "\uf3a4";

        public const String FreeCodeCamp = "\uf2c5";

        public const String Fulcrum = "\uf50b";

        public const String g = "g";

        public const String G = "G";

        public const String GalacticRepublic = "\uf50c";

        public const String GalacticSenate = "\uf50d";

        public const String GetPocket = "\uf265";

        public const String Gg = "\uf260";

        public const String GgCircle = "\uf261";

        public const String Git = "\uf1d3";

        public const String GitAlt = "\uf841";

        public const String Github = "\uf09b";

        public const String GithubAlt = "\uf113";

        public const String GithubSquare = "\uf092";

        public const String Gitkraken = "\uf3a6";

        public const String Gitlab = "\uf296";

        public const String GitSquare = "\uf1d2";

        public const String Gitter = "\uf426";

        public const String Glide = "\uf2a5";

        public const String GlideG = "\uf2a6";

        public const String Gofore = "\uf3a7";

        public const String Goodreads = "\uf3a8";

        public const String GoodreadsG = "\uf3a9";

        public const String Google = "\uf1a0";

        public const String GoogleDrive = "\uf3aa";

        public const String GooglePlay = "\uf3ab";

        public const String GooglePlus = "\uf2b3";

        public const String GooglePlusG = "\uf0d5";

        public const String GooglePlusSquare = "\uf0d4";

        public const String GoogleWallet = "\uf1ee";

        public const String Gratipay = "\uf184";

        public const String Grav = "\uf2d6";

        public const String Gripfire = "\uf3ac";

        public const String Grunt = "\uf3ad";

        public const String Gulp = "\uf3ae";

        public const String h = "h";

        public const String H = "H";

        public const String HackerNews = "\uf1d4";

        public const String HackerNewsSquare = "\uf3af";

        public const String Hackerrank = "\uf5f7";

        public const String Hips = "\uf452";

        public const String HireAHelper = "\uf3b0";

        public const String Hooli = "\uf427";

        public const String Hornbill = "\uf592";

        public const String Hotjar = "\uf3b1";

        public const String Houzz = "\uf27c";

        public const String Html5 = "\uf13b";

        public const String Hubspot = "\uf3b2";

        /// <summary>
        /// Hyphen holds the ASCII hyphen-minus "-" and sorts under H with the other names that
        /// begin with that letter, not with the symbols.
        /// </summary>
        public const String Hyphen = "-";

        public const String i = "i";

        public const String I = "I";

        public const String Ideal = "邏";

        public const String Imdb = "\uf2d8";

        public const String Instagram = "\uf16d";

        public const String InstagramSquare = "凌";

        public const String Intercom = "\uf7af";

        public const String InternetExplorer = "\uf26b";

        public const String Invision = "\uf7b0";

        public const String Ioxhost = "\uf208";

        public const String ItchIo = "\uf83a";

        public const String Itunes = "\uf3b4";

        public const String ItunesNote = "\uf3b5";

        public const String j = "j";

        public const String J = "J";

        public const String Java = "\uf4e4";

        public const String JediOrder = "\uf50e";

        public const String Jenkins = "\uf3b6";

        public const String Jira = "\uf7b1";

        public const String Joget = "\uf3b7";

        public const String Joomla = "\uf1aa";

        public const String Js = "\uf3b8";

        public const String Jsfiddle = "\uf1cc";

        public const String JsSquare = "\uf3b9";

        public const String k = "k";

        public const String K = "K";

        public const String Kaggle = "\uf5fa";

        public const String Keybase = "\uf4f5";

        public const String Keycdn = "\uf3ba";

        public const String Kickstarter = "\uf3bb";

        public const String KickstarterK = "\uf3bc";

        public const String Korvue = "\uf42f";

        public const String l = "l";

        public const String L = "L";

        public const String Laravel = "\uf3bd";

        public const String Lastfm = "\uf202";

        public const String LastfmSquare = "\uf203";

        public const String Leanpub = "\uf212";

        public const String Less = "\uf41d";

        public const String Line = "\uf3c0";

        public const String Linkedin = "\uf08c";

        public const String LinkedinIn = "\uf0e1";

        public const String Linode = "\uf2b8";

        public const String Linux = "\uf17c";

        public const String Lyft = "\uf3c3";

        public const String m = "m";

        public const String M = "M";

        public const String Magento = "\uf3c4";

        public const String Mailchimp = "\uf59e";

        public const String Mandalorian = "\uf50f";

        public const String Markdown = "\uf60f";

        public const String Mastodon = "\uf4f6";

        public const String Maxcdn = "\uf136";

        public const String Mdb = "\uf8ca";

        public const String Medapps = "\uf3c6";

        public const String Medium = "\uf23a";

        public const String MediumM = "\uf3c7";

        public const String Medrt = "\uf3c8";

        public const String Meetup = "\uf2e0";

        public const String Megaport = "\uf5a3";

        public const String Mendeley = "\uf7b3";

        public const String Microblog = "駱";

        public const String Microsoft = "\uf3ca";

        public const String Mix = "\uf3cb";

        public const String Mixcloud = "\uf289";

        public const String Mixer = "稜";

        public const String Mizuni = "\uf3cc";

        public const String Modx = "\uf285";

        public const String Monero = "\uf3d0";

        public const String n = "n";

        public const String N = "N";

        public const String Napster = "\uf3d2";

        public const String Neos = "\uf612";

        public const String Nimblr = "\uf5a8";

        public const String Nine = "9";

        public const String Node = "\uf419";

        public const String NodeJs = "\uf3d3";

        public const String Npm = "\uf3d4";

        public const String Ns8 = "\uf3d5";

        public const String Nutritionix = "\uf3d6";

        public const String o = "o";

        public const String O = "O";

        public const String Odnoklassniki = "\uf263";

        public const String OdnoklassnikiSquare = "\uf264";

        public const String OldRepublic = "\uf510";

        public const String One = "1";

        public const String Opencart = "\uf23d";

        public const String Openid = "\uf19b";

        public const String Opera = "\uf26a";

        public const String OptinMonster = "\uf23c";

        public const String Orcid = "\uf8d2";

        public const String Osi = "\uf41a";

        public const String p = "p";

        public const String P = "P";

        public const String Page4 = "\uf3d7";

        public const String Pagelines = "\uf18c";

        public const String Palfed = "\uf3d8";

        public const String Patreon = "\uf3d9";

        public const String Paypal = "\uf1ed";

        public const String PennyArcade = "\uf704";

        /// <summary>
        /// Period holds a single ASCII full stop "." and, like Hyphen and Space, is kept among the
        /// alphabetically ordered names rather than in a separate punctuation group.
        /// </summary>
        public const String Period = ".";

        public const String Periscope = "\uf3da";

        public const String Phabricator = "\uf3db";

        public const String PhoenixFramework = "\uf3dc";

        public const String PhoenixSquadron = "\uf511";

        public const String Php = "\uf457";

        public const String PiedPiper = "\uf2ae";

        public const String PiedPiperAlt = "\uf1a8";

        public const String PiedPiperHat = "\uf4e5";

        public const String PiedPiperPp = "\uf1a7";

        public const String PiedPiperSquare = "爛";

        public const String Pinterest = "\uf0d2";

        public const String PinterestP = "\uf231";

        public const String PinterestSquare = "\uf0d3";

        public const String Playstation = "\uf3df";

        public const String ProductHunt = "\uf288";

        public const String Pushed = "\uf3e1";

        public const String Python = "\uf3e2";

        public const String q = "q";

        public const String Q = "Q";

        public const String Qq = "\uf1d6";

        public const String Quinscape = "\uf459";

        public const String Quora = "\uf2c4";

        public const String r = "r";

        public const String R = "R";

        public const String RaspberryPi = "\uf7bb";

        public const String Ravelry = "\uf2d9";

        public const String React = "\uf41b";

        public const String Reacteurope = "\uf75d";

        public const String Readme = "\uf4d5";

        public const String Rebel = "\uf1d0";

        public const String Reddit = "\uf1a1";

        public const String RedditAlien = "\uf281";

        public const String RedditSquare = "\uf1a2";

        public const String Redhat = "\uf7bc";

        public const String RedRiver = "\uf3e3";

        public const String Renren = "\uf18b";

        public const String Replyd = "\uf3e6";

        public const String Researchgate = "\uf4f8";

        public const String Resolving = "\uf3e7";

        public const String Rev = "\uf5b2";

        public const String Rocketchat = "\uf3e8";

        public const String Rockrms = "\uf3e9";

        public const String RProject = "\uf4f7";

        public const String s = "s";

        public const String S = "S";

        public const String Safari = "\uf267";

        public const String Salesforce = "\uf83b";

        public const String Sass = "\uf41e";

        public const String Schlix = "\uf3ea";

        public const String Scribd = "\uf28a";

        public const String Searchengin = "\uf3eb";

        public const String Sellcast = "\uf2da";

        public const String Sellsy = "\uf213";

        public const String Servicestack = "\uf3ec";

        public const String Seven = "7";

        public const String Shirtsinbulk = "\uf214";

        public const String Shopify = "綾";

        public const String Shopware = "\uf5b5";

        public const String Simplybuilt = "\uf215";

        public const String Sistrix = "\uf3ee";

        public const String Sith = "\uf512";

        public const String Six = "6";

        public const String Sketch = "\uf7c6";

        public const String Skyatlas = "\uf216";

        public const String Skype = "\uf17e";

        public const String Slack = "\uf198";

        public const String SlackHash = "\uf3ef";

        public const String Slideshare = "\uf1e7";

        public const String Snapchat = "\uf2ab";

        public const String SnapchatGhost = "\uf2ac";

        public const String SnapchatSquare = "\uf2ad";

        public const String Soundcloud = "\uf1be";

        public const String Sourcetree = "\uf7d3";

        /// <summary>
        /// Space holds one ordinary space character (U+0020), not an empty string, so text built
        /// from these members keeps a visible gap wherever Space is inserted.
        /// </summary>
        public const String Space = " ";

        public const String Speakap = "\uf3f3";

        public const String SpeakerDeck = "\uf83c";

        public const String Spotify = "\uf1bc";

        public const String Squarespace = "\uf5be";

        public const String StackExchange = "\uf18d";

        public const String StackOverflow = "\uf16c";

        public const String Stackpath = "\uf842";

        public const String Staylinked = "\uf3f5";

        public const String Steam = "\uf1b6";

        public const String SteamSquare = "\uf1b7";

        public const String SteamSymbol = "\uf3f6";

        public const String StickerMule = "\uf3f7";

        public const String Strava = "\uf428";

        public const String Stripe = "\uf429";

        public const String StripeS = "\uf42a";

        public const String Studiovinari = "\uf3f8";

        public const String Stumbleupon = "\uf1a4";

        public const String StumbleuponCircle = "\uf1a3";

        public const String Superpowers = "\uf2dd";

        public const String Supple = "\uf3f9";

        public const String Suse = "\uf7d6";

        public const String Swift = "\uf8e1";

        public const String Symfony = "\uf83d";

        public const String t = "t";

        public const String T = "T";

        public const String Teamspeak = "\uf4f9";

        public const String Telegram = "\uf2c6";

        public const String TelegramPlane = "\uf3fe";

        public const String TencentWeibo = "\uf1d5";

        public const String Themeco = "\uf5c6";

        public const String Themeisle = "\uf2b2";

        public const String TheRedYeti = "\uf69d";

        public const String ThinkPeaks = "\uf731";

        public const String Three = "3";

        public const String TradeFederation = "\uf513";

        public const String Trello = "\uf181";

        public const String Tripadvisor = "\uf262";

        public const String Tumblr = "\uf173";

        public const String TumblrSquare = "\uf174";

        public const String Twitch = "\uf1e8";

        public const String Twitter = "\uf099";

        public const String TwitterSquare = "\uf081";

        public const String Two = "2";

        public const String Typo3 = "\uf42b";

        public const String u = "u";

        public const String U = "U";

        public const String Uber = "\uf402";

        public const String Ubuntu = "\uf7df";

        public const String Uikit = "\uf403";

        public const String Umbraco = "\uf8e8";

        public const String Uniregistry = "\uf404";

        public const String Unity = "雷";

        public const String Untappd = "\uf405";

        public const String Ups = "\uf7e0";

        public const String Usb = "\uf287";

        public const String Usps = "\uf7e1";

        public const String Ussunnah = "\uf407";

        public const String v = "v";

        public const String V = "V";

        public const String Vaadin = "\uf408";

        public const String Viacoin = "\uf237";

        public const String Viadeo = "\uf2a9";

        public const String ViadeoSquare = "\uf2aa";

        public const String Viber = "\uf409";

        public const String Vimeo = "\uf40a";

        public const String VimeoSquare = "\uf194";

        public const String VimeoV = "\uf27d";

        public const String Vine = "\uf1ca";

        public const String Vk = "\uf189";

        public const String Vnv = "\uf40b";

        public const String Vuejs = "\uf41f";

        public const String w = "w";

        public const String W = "W";

        public const String Waze = "\uf83f";

        public const String Weebly = "\uf5cc";

        public const String Weibo = "\uf18a";

        public const String Weixin = "\uf1d7";

        public const String Whatsapp = "\uf232";

        public const String WhatsappSquare = "\uf40c";

        public const String Whmcs = "\uf40d";

        public const String WikipediaW = "\uf266";

        public const String Windows = "\uf17a";

        public const String Wix = "\uf5cf";

        public const String WizardsOfTheCoast = "\uf730";

        public const String WolfPackBattalion = "\uf514";

        public const String Wordpress = "\uf19a";

        public const String WordpressSimple = "\uf411";

        public const String Wpbeginner = "\uf297";

        public const String Wpexplorer = "\uf2de";

        public const String Wpforms = "\uf298";

        public const String Wpressr = "\uf3e4";

        public const String x = "x";

        public const String X = "X";

        public const String Xbox = "\uf412";

        public const String Xing = "\uf168";

        public const String XingSquare = "\uf169";

        public const String y = "y";

        public const String Y = "Y";

        public const String Yahoo = "\uf19e";

        public const String Yammer = "\uf840";

        public const String Yandex = "\uf413";

        public const String YandexInternational = "\uf414";

        public const String Yarn = "\uf7e3";

        public const String YCombinator = "\uf23b";

        public const String Yelp = "\uf1e9";

        public const String Yoast = "\uf2b1";

        public const String Youtube = "\uf167";

        public const String YoutubeSquare = "\uf431";

        public const String z = "z";

        public const String Z = "Z";

        /// <summary>
        /// Zero holds "0". With One through Nine it completes the ten decimal digits, so any number
        /// can be spelled out by joining these members in order.
        /// </summary>
        public const String Zero = "0";

        /// <summary>
        /// Last member of the table. New entries can be added anywhere, since member order in a
        /// class has no effect on the values; keeping the alphabetical grouping just keeps the list
        /// easy to scan.
        /// </summary>
        public const String Zhihu = "\uf63f";
    }
}
