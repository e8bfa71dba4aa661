/*
 * Base for operation components in a list owner view. It stores the owner and returns null from
 * GetData and GetService until a subclass overrides them.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class OperationControlBase : AppControlBase
    {
        #region INHERIT
        //CONSTRUCTORS
        public OperationControlBase(IApp app, IListOwnerView listOwner) : base(app)
        {
            // The owner is stored as given, without a null check.
            ListOwner = listOwner;
        }
        //BASE CONTROL METHODS
        public virtual IOperationData GetData()
        {
            // Null defaults, for subclasses that keep no operation data or service.
            return default;
        }
        public virtual IOperationComponentCoreService GetService()
        {
            return default;
        }
        #endregion
    }
}
