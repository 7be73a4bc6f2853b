/*
 * Holds a game-start result report: the same four identifying strings as the click report, plus a
 * colour-coded status and an error message.
 */
using System.Linq;

namespace GarriTra.Model
{
    public class ReportGameStartResultData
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

        /// <summary>
        ///红！失败 黄 ！警告 绿 成功
        /// </summary>
        public string status
        {
            get;set;
        }
        public string errmessage
        {
            get;set;
        }
    }
}
