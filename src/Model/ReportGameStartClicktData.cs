/*
 * Holds a game-start click report: the from, lenovoid, softid and gameName strings, plus
 * buttonType, which tells which button was pressed.
 */
using System.Linq;

namespace GarriTra.Model
{
    public class ReportGameStartClicktData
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
        /// 右下角领航员的启动按钮 “right-notify”
        ///右下角领航员的切换启动游戏“switchnotify”
        /// </summary>
        public string buttonType
        {
            get;set;
        }
    }
}
