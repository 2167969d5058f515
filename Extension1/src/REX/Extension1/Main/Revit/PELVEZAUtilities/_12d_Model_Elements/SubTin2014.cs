/*
 * Wraps a site subregion created from curve loops on the element with the given id. Id returns the
 * region's HostId, the id of that host surface, not the subregion's own id.
 */
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements
{
    /// <summary>
    /// Wrapper for SiteSubRegion element
    /// </summary>
    public class SubTin2014
    {
        private SiteSubRegion region; 

        public SubTin2014(Document doc, List<CurveLoop> curveLoops, ElementId id)
        {
            this.region = SiteSubRegion.Create(doc, curveLoops, id);
        }

        public ElementId Id 
        { 
            get { return this.region.HostId; } 
        }
    }
}
