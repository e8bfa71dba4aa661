/*
 * Base list item contract: identity, related ids, position, item number, check state, and CSV and
 * text output.
 */
using System.Collections.Generic;

namespace MelriZa.Abstractions.Interfaces.Model.Tree
{
    public interface IListItem
    {
        //Mandatory
        string Name { get; set; }
        string Uid { get; set; }
        long IdValue { get; set; }

        HashSet<long> RelatedIds { get; set; }
        int Index { get; set; }

        string ItemNumber { get; set; }
        
        //UIFacilityProperties
        bool IsChecked { get; set; }

        string ToCSVString();

        /// <summary>
        /// The new modifier redeclares ToString as an interface member, and a class's public
        /// ToString satisfies it.
        /// </summary>
        new string ToString();
    }
}
