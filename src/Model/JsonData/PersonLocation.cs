/*
 * Holds one rectangle as four doubles: a position pair and a size pair.
 */
namespace GarriTra
{
    /// <summary>
    /// 检测到的一个人物，屏幕像素坐标
    /// </summary>
    public class PersonLocation
    {
        public double x { get; set; }
        public double y { get; set; }
        public double width { get; set; }
        public double height { get; set; }
    }
}
