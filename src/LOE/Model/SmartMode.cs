/*
 * Pairs the list of supported mode numbers with the number of the mode now in use.
 */
using System.Collections.Generic;

namespace GarriTra.LOE.Model
{
    public class SmartMode
    {
        public List<int> SupportedMode
        {
            get;set;
        }
        public int CurMode
        {
            get;set;
        }
    }
}
