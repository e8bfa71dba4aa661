/*
 * Lists the parameter names found on a set of Revit element items, collects the distinct values of
 * one chosen parameter, and filters the items by a condition on that parameter. Listed names carry
 * a suffix, " (I)" for instance parameters and " (T)" for type parameters. SetParameterValues
 * strips that suffix and stores the bare name and the type flag on the ParameterItem, and
 * FilterItemsByParameter reads both back. The calls therefore run in order: names first, then
 * values for the picked name, then filtering. Each call takes the active document from the
 * injected app, and a filtering exception is logged through the app's exception handler and gives
 * an empty result.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Model.Dtos.Features.Filter;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Utils;

namespace MelriZa.Services.Operations;

/// <summary>
/// Works on list items that can resolve their own Revit element and its type data from a document;
/// the new() constraint is part of the interface contract shared with the generic tree items.
/// </summary>
public class FilterOperation<T> : IFilterOperation<T> where T : BimListItem<T>, IListItem<T>, new()
{
    /// <summary>
    /// Source of the active Revit document for every call and of the exception handler used when
    /// filtering fails.
    /// </summary>
    private readonly IRevitApp app;

    public FilterOperation(
        IRevitApp app)
    {
        this.app = app;
    }

    #region IFilterOperation
    /// <summary>
    /// Public entry points only delegate, so behaviour and edge cases live in the methods of the
    /// Methods region.
    /// </summary>
    public ObservableCollection<string> GetParameterNames(ICollection<T> items)
    {
        return P_GetParameterNames(items);
    }

    /// <summary>
    /// The method writes ValidParameterName, IsTypeParameter and ParameterValues on the passed
    /// item, which the later filter call depends on.
    /// </summary>
    public void SetParameterValues(ref ParameterItem parameterItem, ICollection<T> items)
    {
        P_SetParameterValues(ref parameterItem, items);
    }

    /// <summary>
    /// inputNotValidNumericValue becomes true only for the four numeric conditions when the user
    /// input cannot be converted; text conditions leave it false.
    /// </summary>
    public ObservableCollection<T> FilterItemsByParameter(ICollection<T> items, ParameterItem parameterItem, out bool inputNotValidNumericValue)
    {
        return FilterByValue(parameterItem, items, out inputNotValidNumericValue);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Gathers names from every element, so a name is added once per element that has it;
    /// duplicates are removed only at the end. Instance names come first, then type names, each
    /// block sorted on its own. Example: two walls that both have Width give "Width (I)" twice,
    /// which ends up once in the result.
    /// </summary>
    public ObservableCollection<string> P_GetParameterNames(ICollection<T> items)
    {
        Document document = app.GetDocument();

        List<string> instanceParameterNames = new List<string>();
        List<string> typeParameterNames = new List<string>();

        foreach (var i in items)
        {
            // Null items and items whose element cannot be resolved are skipped without affecting
            // the other items.
            ElementData<Element> itemData = i?.GetElementData(document);
            Element? itemElement = itemData?.Element;

            if (i == null || itemElement == null)
                continue;

            foreach (Parameter instanceParameter in itemElement.Parameters)
            {
                instanceParameterNames.Add(instanceParameter.Definition.Name + " (I)");
            }

            // A negative type id value means the element has no type, so only its instance
            // parameters are listed.
            if (itemElement.GetTypeId().GetValue() < 0)
                continue;

            Element? type = itemData?.Type;
            // A type that is missing or no longer valid in the document is skipped instead of
            // throwing when its parameters are read.
            if (type?.IsValidObject != true || type?.Parameters == null)
                continue;

            foreach (Parameter typeParameter in type.Parameters)
            {
                typeParameterNames.Add(typeParameter.Definition.Name + " (T)");
            }
        }

        // When no element yielded any parameter the result is an empty collection, never null.
        if (instanceParameterNames.Count > 0 || typeParameterNames.Count > 0)
        {
            ObservableCollection<string> parameters = new ObservableCollection<string>();

            if (instanceParameterNames.Count > 0)
            {
                instanceParameterNames.Sort();
                // Grouping keeps the first entry of each group in order of first appearance, so
                // the already sorted list stays sorted and becomes unique.
                parameters.AddValidRange(instanceParameterNames?.GroupBy(p => p).Select(g => g.First()).ToList());
            }
            if (typeParameterNames.Count > 0)
            {
                typeParameterNames.Sort();
                parameters.AddValidRange(typeParameterNames?.GroupBy(p => p).Select(g => g.First()).ToList());
            }

            return parameters;
        }
        else
        {
            return new ObservableCollection<string>();
        }
    }

    /// <summary>
    /// Reads the picked name, decides instance or type from its suffix, and loads the distinct
    /// non-empty string values of that parameter across the items. If the name is null or three
    /// characters or fewer, ValidParameterName and IsTypeParameter keep their old values and
    /// ParameterValues is set to an empty collection.
    /// </summary>
    public void P_SetParameterValues(ref ParameterItem parameterItem, ICollection<T> items)
    {
        var document = app?.GetDocument();

        List<string>? parameterValues = null;

        if (parameterItem.ParameterName?.Length > 3)
        {
            // Drops the last four characters, the space plus the three-character suffix: "Width
            // (T)" gives "Width". A name of exactly four characters gives an empty string.
            string actualParameterName = parameterItem.ParameterName[0..^4];
            parameterItem.ValidParameterName = actualParameterName;

            // Any name not ending in "(T)" is handled as an instance parameter, including one with
            // no suffix at all.
            if (parameterItem.ParameterName.EndsWith("(T)"))
            {
                parameterItem.IsTypeParameter = true;

                // Type values come from the element data's Type; items with no data or no type
                // give null and are dropped by the filter below together with empty strings.
                parameterValues = items?
                .Select(i =>
                {
                    if (i is not { } item)
                    {
                        return null;
                    }

                    var itemData = item.GetElementData(document);
                    if (itemData == null) return null;

                    var type = itemData.Type;
                    if (type == null) return null;

                    return type.GetStringValueByParameterName(actualParameterName);
                })
                .Where(s => !string.IsNullOrEmpty(s))
                .ToList();
            }
            else
            {
                parameterItem.IsTypeParameter = false;

                parameterValues = items?
                .Select(i =>
                {
                    if (i is not { } item)
                    {
                        return null;
                    }

                    // Instance values are read from the element itself, so no type lookup is
                    // needed here.
                    Element element = item.GetElement(document);
                    if (element == null) return null;

                    return element.GetStringValueByParameterName(actualParameterName);
                })
                .Where(s => !string.IsNullOrEmpty(s))
                .ToList();
            }
        }

        // A null items collection leaves parameterValues null, which falls through to the empty
        // collection.
        if (parameterValues?.Count > 0)
        {
            // Removes duplicates and then sorts: values "B", "A", "B" become "B", "A" and then
            // "A", "B".
            var distinctValues = parameterValues.Select(p => p).GroupBy(p => p).Select(g => g.First()).ToList();
            distinctValues.Sort();
            parameterItem.ParameterValues = new ObservableCollection<string>(distinctValues);
        }
        else
        {
            parameterItem.ParameterValues = new ObservableCollection<string>();
        }
    }

    /// <summary>
    /// Picks a predicate by condition and by instance or type, and materialises the matching items
    /// into a new collection. Items whose element, data or type cannot be resolved fail the
    /// positive conditions and pass the negated ones, so NotEqualsText and NotContainsText keep
    /// unresolved items. Each collection is built inside the try, so exceptions raised while the
    /// lazy Where runs are caught below.
    /// </summary>
    ObservableCollection<T> FilterByValue(ParameterItem parameterItem, ICollection<T> preFilteredElementItems, out bool inputNotValidNumericValue)
    {
        // Starts empty and receives the single formatted error part built in the catch block.
        string filterExceptionLog = string.Empty;
        ObservableCollection<T> elementsThatMatchFilter = new ObservableCollection<T>();

        Document doc = app.GetDocument();

        // Reset first, because the text branches never assign the out parameter and C# requires it
        // to be set on every return.
        inputNotValidNumericValue = false; //default
        double userInputNumber = 0;

        try
        {
            switch (parameterItem.Condition)
            {
                // Equality compares against SelectedParameterValue, the value picked from the list
                // built by P_SetParameterValues, not against free user input.
                case Condition.EqualsText:
                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            return type.ParameterHasSameStringValue(parameterItem.ValidParameterName, parameterItem.SelectedParameterValue);
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.ParameterHasSameStringValue(parameterItem.ValidParameterName, parameterItem.SelectedParameterValue);
                        }));
                // Unresolved items return true, so they stay in the result: "not equal" is the
                // complement of EqualsText over the same items.
                case Condition.NotEqualsText:
                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return true;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return true;

                            if (data.Type is not { } type) return true;

                            return !type.ParameterHasSameStringValue(parameterItem.ValidParameterName, parameterItem.SelectedParameterValue);
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return true;

                            Element element = item.GetElement(doc);
                            if (element is null) return true;

                            return !element.ParameterHasSameStringValue(parameterItem.ValidParameterName, parameterItem.SelectedParameterValue);
                        }));
                // The contains, starts-with and ends-with conditions read the typed UserInputValue
                // instead of the selected value.
                case Condition.ContainsText:
                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            return type.ParameterContainsStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.ParameterContainsStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }));
                // Like NotEqualsText, unresolved items pass, so this result together with
                // ContainsText always covers every item.
                case Condition.NotContainsText:
                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return true;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return true;

                            if (data.Type is not { } type) return true;

                            return !type.ParameterContainsStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return true;

                            Element element = item.GetElement(doc);
                            if (element is null) return true;

                            return !element.ParameterContainsStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }));
                // Same resolution steps as ContainsText; only the string test on the parameter
                // value changes.
                case Condition.StartsWith:
                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            return type.ParameterStartsWithStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.ParameterStartsWithStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }));
                // Mirrors StartsWith, matching the end of the parameter value instead.
                case Condition.EndsWith:
                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            return type.ParameterEndsWithStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.ParameterEndsWithStringValue(parameterItem.ValidParameterName, parameterItem.UserInputValue, true);
                        }));
                // The user input is evaluated as a formula into a number; a conversion failure
                // sets the out flag. Example: input "10" keeps items whose value is above 10, so a
                // value of exactly 10 is excluded here but kept by GreaterOrEqual.
                case Condition.Greater:

                    userInputNumber = NumbersConverter.FormulaResultFromString(parameterItem.UserInputValue, out inputNotValidNumericValue);

                    // On invalid input the empty collection is returned and the caller reads the
                    // flag to tell this apart from "no matches".
                    if (inputNotValidNumericValue)
                        return elementsThatMatchFilter;

                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            // Each item's parameter is read as a double and compared with the
                            // parsed number; the type branch reads the value from the element's
                            // type.
                            return type.GetDoubleValueByParameterName(parameterItem.ValidParameterName) > userInputNumber;
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.GetDoubleValueByParameterName(parameterItem.ValidParameterName) > userInputNumber;
                        }));
                // Same parsing and early return as Greater; only the comparison includes equality.
                case Condition.GreaterOrEqual:

                    userInputNumber = NumbersConverter.FormulaResultFromString(parameterItem.UserInputValue, out inputNotValidNumericValue);

                    if (inputNotValidNumericValue)
                        return elementsThatMatchFilter;

                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            return type.GetDoubleValueByParameterName(parameterItem.ValidParameterName) >= userInputNumber;
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.GetDoubleValueByParameterName(parameterItem.ValidParameterName) >= userInputNumber;
                        }));
                // Same parsing and early return as Greater, keeping values strictly below the
                // input.
                case Condition.Less:

                    userInputNumber = NumbersConverter.FormulaResultFromString(parameterItem.UserInputValue, out inputNotValidNumericValue);

                    if (inputNotValidNumericValue)
                        return elementsThatMatchFilter;

                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            return type.GetDoubleValueByParameterName(parameterItem.ValidParameterName) < userInputNumber;
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.GetDoubleValueByParameterName(parameterItem.ValidParameterName) < userInputNumber;
                        }));
                // Same parsing and early return as Greater, keeping values below or equal to the
                // input.
                case Condition.LessOrEqual:

                    userInputNumber = NumbersConverter.FormulaResultFromString(parameterItem.UserInputValue, out inputNotValidNumericValue);

                    if (inputNotValidNumericValue)
                        return elementsThatMatchFilter;

                    return parameterItem.IsTypeParameter
                        ? new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            var itemData = item.GetElementData(doc);
                            if (itemData is not { } data) return false;

                            if (data.Type is not { } type) return false;

                            return type.GetDoubleValueByParameterName(parameterItem.ValidParameterName) <= userInputNumber;
                        }))
                        : new ObservableCollection<T>(preFilteredElementItems.Where(i =>
                        {
                            if (i is not { } item) return false;

                            Element element = item.GetElement(doc);
                            if (element is null) return false;

                            return element.GetDoubleValueByParameterName(parameterItem.ValidParameterName) <= userInputNumber;
                        }));
                // A condition not handled above filters out everything instead of passing items
                // through.
                default:
                    return elementsThatMatchFilter;
            }
        }
        catch (Exception ex)
        {
            // The error text includes the method name, message and stack trace, and is handed to
            // the app's shared exception message instead of being rethrown.
            filterExceptionLog = MessageUtils.FormatErrorLogMessagePart(filterExceptionLog, nameof(FilterByValue), ex.Message, ex.StackTrace);
            app.ExceptionHandler.AppendToExceptionMessage(filterExceptionLog);
        }

        // Reached only after an exception; the collection is still empty because no branch adds to
        // it.
        return elementsThatMatchFilter;
    }
    #endregion
}
