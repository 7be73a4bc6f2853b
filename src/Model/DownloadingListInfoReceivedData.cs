/*
 * Models a download-list reply. The outer class carries code, msg and succ along with data.
 * data.dl_list holds one GameData per entry, and each entry pairs an attrInfos (transfer state and
 * figures) with a pcInfo (the software's identity and logo) and a type string. Every class holds
 * settable properties only and does no checking. A reader therefore has to handle a null data,
 * dl_list, attr or pc itself.
 */
using System;
using System.Collections.Generic;

namespace GarriTra.Model
{
    public class DownloadingListInfoReceivedData
    {

        /// <summary>
        /// Numeric result code of the reply, read alongside succ and msg.
        /// </summary>
        public int code
        {
            get;set;
        }
        public string msg
        {
            get;set;
        }
        /// <summary>
        /// Overall success flag of the reply.
        /// </summary>
        public bool succ
        {
            get;set;
        }
        /// <summary>
        /// 安装列表数组
        /// </summary>
        public dataInfo data
        {
            get;set;
        }
    }

    /// <summary>
    /// 携带已安装和安装中的游戏信息数组
    /// </summary>
    public class dataInfo
    {
        /// <summary>
        /// 携带已安装和安装中的游戏信息数组
        /// </summary>
        public List<GameData> dl_list
        {
            get;set;
        }
    }
    /// <summary>
    /// One list entry; attr and pc are separate objects, and either may be left unset.
    /// </summary>
    public class GameData
    {
        /// <summary>
        /// 已安装游戏下载信息 角标
        /// </summary>
        public attrInfos attr
        {
            get;set;
        }
        /// <summary>
        /// 已安装游戏信息：角标
        /// </summary>
        public pcInfo pc
        {
            get;set;
        }
        /// <summary>
        /// Kind of entry, as a free string.
        /// </summary>
        public string type
        {
            get;set;
        }
    }
    public class attrInfos
    {
        /// <summary>
        /// 同步中
        /// </summary>
        public string act
        {
            get;set;
        }
        /// <summary>
        /// 平均下载速度
        /// </summary>
        public float avspeed
        {
            // Average speed as a float, kept apart from the instantaneous dlspeed.
            get;set;
        }
        /// <summary>
        /// 实时下载速度
        /// </summary>
        public float dlspeed
        {
            get;set;
        }
        /// <summary>
        /// 当前已下载部分在文件中的偏移量
        /// </summary>
        public long dlsz
        {
            // A long, so offsets past the int range of about 2 GB still fit.
            get;set;
        }
        public int eCode
        {
            get;set;
        }
        public string msg
        {
            get;set;
        }
        /// <summary>
        /// 下载进度 百分比
        /// </summary>
        public double progress
        {
            // Held as a double percentage and not as a 0 to 1 fraction.
            get;set;
        }
        public string statFrom
        {
            get;set;
        }
        /// <summary>
        /// 下载状态“started, running, stopped, error, waitwifi,waitwifiused”
        /// </summary>
        public string status
        {
            // Kept as free text, so a comparison must match the listed words exactly.
            get;set;
        }
        /// <summary>
        /// 总共下载大小
        /// </summary>
        public long sz
        {
            // Total size as a long, in the same units as dlsz.
            get;set;
        }
        /// <summary>
        /// Identifies the download task as a string.
        /// </summary>
        public string taskId
        {
            get;set;
        }
    }
    /// <summary>
    /// Identity of the software for an entry: business info, log info, logo file, id, name and
    /// version, all strings.
    /// </summary>
    public class pcInfo
    {
        public string BizInfo
        {
            get;set;
        }
        /// <summary>
        /// 是否展示游戏领航员
        /// </summary>
        public string LogInfo
        {
            get;set;
        }
        public string LogoFile
        {
            get;set;
        }
        /// <summary>
        /// Software id string for the entry.
        /// </summary>
        public string SoftID
        {
            get;set;
        }
        public string SoftName
        {
            get;set;
        }
        public string Version
        {
            get;set;
        }
    }
}
