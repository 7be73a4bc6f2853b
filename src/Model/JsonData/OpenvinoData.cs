/*
 * Plain data holder for one result: a list of PersonLocation entries, three timing values and a
 * view rectangle.
 */
using System.Collections.Generic;

namespace GarriTra.Model.JsonData
{
    public class OpenvinoData
    {
        public List<PersonLocation> people { get; set; }

        // 推理图像预处理时间
        public double tpre { get; set; }

        // 推理图像后处理时间
        public double tpost { get; set; }

        // 推理时间
        public double tinfer { get; set; }

        /// <summary>
        /// These four values form one rectangle as x, y, width and height; this class applies no
        /// checks.
        /// </summary>
        public double view_x { get; set; }
        public double view_y { get; set; }
        public double view_width { get; set; }
        public double view_height { get; set; }
    }
}
