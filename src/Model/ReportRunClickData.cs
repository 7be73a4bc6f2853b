/*
 * Holds a run-click report made of four strings: from, lenovoid, softid and gameName. It has no
 * status or button field.
 */
using System.Linq;

namespace GarriTra.Model
{
    public class ReportRunClickData
    {
        public string from
        {
            get;set;
        }
        public string lenovoid
        {
            get;set;
        }
        public string softid
        {
            get;set;
        }
        public string gameName
        {
            get;set;
        }
    }
}
