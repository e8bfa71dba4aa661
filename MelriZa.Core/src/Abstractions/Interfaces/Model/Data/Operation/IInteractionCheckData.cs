/*
 * Settings for an interaction check between solids: the interaction kind, a category name, a
 * linked-models flag, whether the check is new, whether adjacency is allowed, and flags excluding
 * structural or non-structural elements.
 */
using MelriZa.Enums;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// InteractionCheck data interface.
    /// </summary>
    public interface IInteractionCheckData
    {
        SolidsInteraction Interaction { get; set; }

        string InteractionCategoryName { get; set; }
        
        bool IncludeLinkedModels { get; set; }
        
        bool IsNewCheck { get; set; }
        
        bool IsAdjacencyAllowed { get; set; }
        
        bool ExcludeStructural { get; set; }
        
        bool ExcludeNonStructural { get; set; }
    }
}
