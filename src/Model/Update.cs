/*
 * Holds a new version string and a list of id and text items; Infos and the public field infos
 * read and write the same storage.
 */
using System.Collections.Generic;

namespace GarriTra.Model
{
    public class UpdateInfo
    {
        private string newVersion;
        public string NewVersion { get { return this.newVersion; }
            set 
            {
                if (this.newVersion != value)
                {
                    this.newVersion = value;
                }
            } 
        }
        public List<UpdateInfoItem> Infos { get { return this.infos; } set { this.infos = value; } }
        /// <summary>
        /// Starts as an empty list, so Infos is non-null until someone assigns null through either
        /// member.
        /// </summary>
        public List<UpdateInfoItem> infos = new List<UpdateInfoItem>();
    }

    public class UpdateInfoItem
    {
        public string Id { get; set; }
        public string Info { get; set; }
    }
}
