/*
 * Holds the ordered label–value lines a CustomPin shows in its callout.
 */
using System.Collections.Generic;

namespace MapControl.Logic.Maps
{
    public class Callout
    {
        public Callout(List<CalloutTextLine> textLines)
        {
            TextLines = textLines;
        }
        
        public List<CalloutTextLine> TextLines { get; set; }
    }
}
