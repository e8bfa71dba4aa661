/*
 * Base for operation views bound to an owner list view. GetData and GetService return null here
 * and are the points where subclasses supply their operation data and core service.
 */
using System.Windows;
using MelriZa.Enums;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.CustomControls.TreeList;
using MelriZa.Model.Tree.Items;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class OperationControlBase : AppControlBase
    {
        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        public IListOwnerView ListOwner { get; }

        public OperationControlBase(IApp app, IListOwnerView listOwner) : base(app) 
        {
            ListOwner = listOwner;
        }

        public virtual IOperationData GetData()
        {
            return null;
        }
        public virtual IOperationComponentCoreService GetService()
        {
            return null;
        }
    }
}
