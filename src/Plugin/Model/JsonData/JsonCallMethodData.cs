/*
 * Plain data holder for an id, a method string, a string list param and a useroper string; param
 * stays null until something assigns it.
 */
using System.Collections.Generic;

namespace GarriTra.Plugin.Model.JsonData
{
    public class JsonCallMethodData
    {
        public string id { get; set; }
        public string method { get; set; }
        public List<string> param { get; set; }
        public string useroper { get; set; }
    }
}
