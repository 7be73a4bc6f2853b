/*
 * Holds a received event report: category, action and label strings, plus a list of string
 * key–value pairs in param.
 */
using GarriTra.LOE;
using System.Collections.Generic;

namespace GarriTra.Model
{
    public class EvvirioReceivedData
    {
        public string category
        {
            get;set;
        }
        public string action
        {
            get;set;
        }
        public string label
        {
            get;set;
        }
        public List<EvvirioParam> param
        {
            get;set;
        }

    }

    /// <summary>
    /// One named value attached to the event; both the key and the value stay strings.
    /// </summary>
    public class EvvirioParam
    {
        public string key
        {
            get;set;
        }
        public string value
        {
            get;set;
        }
    }
}
