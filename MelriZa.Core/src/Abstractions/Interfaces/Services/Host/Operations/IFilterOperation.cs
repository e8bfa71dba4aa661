/*
 * Declares three members over a collection of T items: listing parameter names, setting values for
 * one ParameterItem, and filtering the items by that item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.Features.Filter;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IFilterOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        ObservableCollection<string> GetParameterNames(ICollection<T> items);
        
        /// <summary>
        /// ref lets the implementation reassign the caller's ParameterItem variable itself.
        /// </summary>
        void SetParameterValues(ref ParameterItem parameterItem, ICollection<T> items);
        
        ObservableCollection<T> FilterItemsByParameter
            (ICollection<T> items, ParameterItem parameterItem, out bool inputNotValidNumericValue);
    }
}
