/*
 * Holds the current session (transcriber name plus the archive, inventory, sub and folio location)
 * and the display and matching settings as public, mutable fields. The constructor gives every
 * field a default. Fill later overwrites only the five session fields and leaves all settings
 * untouched. Colours are kept as colour names in text form rather than as Color values.
 */
using System.Drawing;

namespace Transcribent
{
	/// <summary>
	///  De huidige inhoud van de applicatie: de naam van de transcribent, het
	///  path naar het huidige folio, alsmede de instellingen voor het lettertype
	///  en het kleurenschema.
	/// </summary>
	public class AppState
    {
        public string Transcribent;


        public string Archief;
        public string Inventaris;
        public string Sub;
        public string Folio;

        public string myFont;
        public float myFontSize;
        public FontStyle myFontStyle;

        public double Threshold;

        public bool Controle;

        public string myFontColor;
        public string myTagColor;
        public string myAttColor;
        public string myBackColor;
        public int zoomFactor;
        public int zoomSize;
        public string helpUrl;
        public bool autoCompletion;

        public bool showHtml;

        public string helpEmail;

        public int bonusForSimilarPrecedingCharacter;
        public int bonusForSimilarPrecedingTags;
        public int bonusForSimilarContextElement;

        public int maxSearchDepth;
        public int thresholdPercentage;
        public int thresholdTotal;

        public string standardImage;

        public string CPU;

        /// <summary>
        /// Every string field starts non-null, so readers can use the session fields before Fill
        /// without a null check; they start as empty strings.
        /// </summary>
        public AppState()
        {
            Transcribent = "";
            Archief = "";
            Inventaris = "";
            Sub = "";
            Folio = "";
            myFont = "Microsoft Sans Serif";
            myFontSize = 11;
            // The font is described by three separate fields (name, size in points, style) rather
            // than one Font object.
            myFontStyle = FontStyle.Regular;
            Threshold = 0.3;
            Controle = false;
            myAttColor = "SteelBlue";
            myFontColor = "Black";
            myTagColor = "Tomato";
            myBackColor = "LightSteelBlue";
            zoomFactor = 3;
            zoomSize = 128;
            helpUrl = "http://help.transcription.example/Html/LocalHelp.html";
            helpEmail = "help@transcription.example";
            autoCompletion = true;
            showHtml = false;
            bonusForSimilarPrecedingCharacter = 3;
            bonusForSimilarPrecedingTags = 2;
            bonusForSimilarContextElement = 1;
            maxSearchDepth = 4;
            thresholdPercentage = 40;
            thresholdTotal = 1;
            standardImage = "Images/Wisch.gif";
            CPU = "xxx";
        }

        /// <summary>
        /// The parameters share the fields' names, so each assignment needs this. to reach the
        /// field; without it the parameter would only be assigned to itself.
        /// </summary>
        public void Fill(string Transcribent, string Archief, string Inventaris,
                         string Sub, string Folio)
        {
            this.Transcribent = Transcribent;
            this.Archief = Archief;
            this.Inventaris = Inventaris;

            this.Sub = Sub;
            this.Folio = Folio;
        }
    }
}
