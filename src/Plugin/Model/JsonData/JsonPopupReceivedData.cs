/*
 * Plain data holder for popup fields; logo_id and style_id are typed as the PopupLogoType and
 * PopupStyleType enums, while the rest are strings plus an integer duration.
 */
namespace GarriTra.Plugin.Model.JsonData
{
    public class JsonPopupReceivedData
    {
        public string content { get; set; }
        public int duration { get; set; }
        public PopupLogoType logo_id { get; set; }
        public string title { get; set; }
        public PopupStyleType style_id { get; set; }
        public string action { get; set; }
        public string button_text { get; set; }
    }
}
