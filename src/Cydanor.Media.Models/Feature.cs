/*
 * Lists the features a node kind can offer, each with an id, a name and an Order value. Order is
 * not unique: QRCode, Geolocation and VoiceOverGeneration all use 40, so sorting by Order leaves
 * their relative position to the sort used.
 */
using Fluid.Common;

namespace Cydanor.Media.Models
{
    public class Feature : IdObjectEnum<Feature>
    {
        public static readonly Feature Children = new Feature(0, "Children", 0);
        public static readonly Feature Texts = new Feature(1, "Texts", 10);
        public static readonly Feature Medias = new Feature(2, "Medias", 20);
        public static readonly Feature Settings = new Feature(3, "Settings", 30);
        public static readonly Feature QRCode = new Feature(4, "QRCode", 40);
        public static readonly Feature Geolocation = new Feature(5, "Geolocation", 40);
        public static readonly Feature VoiceOverGeneration = new Feature(6, "VoiceOverGeneration", 40);

        public int Order { get; }

        public Feature(int id, string name, int order) : base(id, name)
        {
            Order = order;
        }
    }
}
