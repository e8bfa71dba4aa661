/*
 * Collects elements, element types and link instances from a host document and, when asked, from
 * its loaded linked documents, and keeps name-to-id maps of model categories.
 * SetAllModelCategories fills the two static dictionaries read by ModelCategoriesList,
 * GetBuiltInModelCategory and the ModelCategory filters, so it has to run before them. Every
 * search starts from GetCollector, which narrows the host to a view when an id is given. Links are
 * found through GetLinkedModels. Plain methods return bare elements merged across GetDocuments,
 * while Data variants build ElementData from each element with its link transform and instance, or
 * nulls for host elements.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using MelriZa.Model.Data;

namespace MelriZa.Extensions
{
    /// <summary>
    ///     Extension methods for retrieving Revit model documents. 
    /// </summary>
    public static class DocumentRetrievalExtensions
    {
        #region Properties

        /// <summary>
        /// Dictionary of Ids indexed by Names of Model Categories. 
        /// Obs.: This don't include the subCategories.
        /// </summary>
        public static Dictionary<string, long> ModelCategoriesDict { get; private set; }
        /// <summary>
        /// Dictionary of Ids indexed by Names of Model Categories and SubCategories.
        /// </summary>
        public static Dictionary<string, long> ModelCategoriesAndSubCategoriesDict { get; private set; }
   
        #endregion


        #region Revit Objects Categories Methods

        /// <summary>
        ///     Returns a list of the names of the model categories
        ///     collected from the active Revit document.
        /// </summary>
        public static ObservableCollection<string> ModelCategoriesList(bool includeSubCategories = false)
        {
            // The two localized entries always sit at indexes 0 and 1, ahead of any category name,
            // so a selected index is offset by two from the dictionary's key order. Neither string
            // is a key in either dictionary, so GetBuiltInModelCategory turns both into INVALID
            // unless a category shares the same text.
            var list = new List<string>()
            {
                MelriZa.Resources.Strings.GeneralStrings.Category_SelectCategory,
                MelriZa.Resources.Strings.GeneralStrings.Category_AllCategories,
            };

            // The flag only picks which dictionary supplies names. The combined dictionary also
            // holds the top-level names, so subcategory names are mixed in with them and not
            // listed separately.
            if (includeSubCategories)
            {
                // If SetAllModelCategories has not built the dictionary, the null-conditional
                // hands AddValidRange a null here instead of throwing. The same happens if that
                // method returned before building it because no view was active.
                list.AddValidRange(ModelCategoriesAndSubCategoriesDict?.Keys);
            }
            else
            {
                list.AddValidRange(ModelCategoriesDict?.Keys);
            }

            // A new ObservableCollection is built on every call, so editing it does not touch the
            // static dictionaries. Callers see the result of a later SetAllModelCategories run
            // only when they ask again.
            return new ObservableCollection<string>(list);
        }

        /// <summary>
        /// Looks a category name up in one of the two static dictionaries and casts the stored id
        /// to BuiltInCategory. The name must match a key exactly as SetAllModelCategories stored
        /// it, because string.Equals is ordinal and case-sensitive.
        /// </summary>
        public static BuiltInCategory GetBuiltInModelCategory(this string selectedCategory, bool includeSubCategories = false)
        {
            long categoryId;

            if (includeSubCategories)
            {
                // FirstOrDefault scans the pairs instead of using the indexer, so an unknown name
                // gives the default pair, with Value 0, rather than a KeyNotFoundException. A null
                // dictionary, however, makes FirstOrDefault throw ArgumentNullException, and
                // nothing here catches it.
                categoryId = ModelCategoriesAndSubCategoriesDict
                    .FirstOrDefault(c => c.Key.Equals(selectedCategory)).Value;
            }
            else
            {
                // Same scan against the top-level dictionary. A subcategory name that exists only
                // in the combined dictionary returns 0 here and so ends as INVALID.
                categoryId = ModelCategoriesDict
                    .FirstOrDefault(c => c.Key.Equals(selectedCategory)).Value;
            }

            // 0 is what the missing-name lookup yields, and -1 is the value of an invalid
            // ElementId, so both map to INVALID. For example, passing the "all categories" entry
            // from ModelCategoriesList finds no key, gets 0 and returns INVALID.
            if (categoryId != 0 && categoryId != -1 )
            {
                // The long is reinterpreted as the enum value directly, with no check that it is a
                // defined member.
                return (BuiltInCategory)categoryId;
            }
            else
            {
                // The category retrieval methods below treat INVALID as "no category filter": they
                // return every element of T that has a category.
                return BuiltInCategory.INVALID;
            }
        }
        #endregion



        #region Document Retrieval Extension Methods

        /// <summary>
        ///     Get an element collector from document.
        /// </summary>
        public static FilteredElementCollector GetCollector(this Document document, ElementId limitingViewId = null)
        {
            FilteredElementCollector collector;

            // With no view id the collector searches the whole document. With one, it keeps only
            // elements visible in that view; a linked document does not hold the host's view, so
            // it is searched whole (its instances were already limited to those in the view).
            if (limitingViewId == null || document.IsLinked)
            {
                collector = new FilteredElementCollector(document);
            }
            else
            {
                collector = new FilteredElementCollector(document, limitingViewId);
            }

            // No filters are applied yet. Each caller applies at least one, either a class test or
            // an element-type test, because a FilteredElementCollector needs a filter before it
            // can be iterated.
            return collector;
        }

        /// <summary>
        /// Rebuilds ModelCategoriesDict and ModelCategoriesAndSubCategoriesDict by replacing both
        /// properties. Categories from the host and from each loaded link are merged, filtered by
        /// the active view and by model tests, and reduced to one entry per name. If the document
        /// has no active view, the method returns before either assignment, so both keep what they
        /// held before, which is null on a first call.
        /// </summary>
        public static void SetAllModelCategories(this Document document, ElementId limitingViewId = null)
        {
            // Host categories go in first. Each later deduplication takes the first item of a name
            // group, and both GroupBy and the stable OrderBy keep this order, so on a name clash
            // the host's Category object is kept.
            var allCategories = new List<Category>();

            // Main document category collection
            Categories categories = document.Settings.Categories;
            // Categories is a non-generic collection, so OfType<Category> both casts and skips
            // anything that is not a Category. Only top-level categories are taken here;
            // subcategories are reached later through SubCategories.
            allCategories.AddRange(categories.OfType<Category>());

            // Linked documents category collections
            List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

            // ?.Count > 0 is false for both a null and an empty list, so a document without loaded
            // links goes straight to the filtering below.
            if (linkedDocuments?.Count > 0)
            {
                // Paths already read are recorded so that a file placed through several link
                // instances adds its categories once. For example, two instances of the same
                // linked file share a PathName, so the second is skipped.
                var checkedDocsPaths = new List<string>();

                foreach (var linkedDocument in linkedDocuments)
                {
                    // GetLinkedModels keeps only instances with a loaded document, so linkDoc is
                    // not null here.
                    var linkDoc = linkedDocument.GetLinkDocument();

                    if (!checkedDocsPaths.Contains(linkDoc.PathName))
                    {
                        checkedDocsPaths.Add(linkDoc.PathName);

                        IEnumerable<Category> linkedCategories = linkDoc.Settings.Categories.OfType<Category>();
                        allCategories.AddRange(linkedCategories);


                        // The merged list is collapsed after every new link: nulls are dropped and
                        // categories sharing a Name keep only their first occurrence. For
                        // instance, host "Walls" followed by a link's "Walls" leaves just the host
                        // object, whose Id is stored later. Doing this per link stops each file's
                        // copies from piling up.
                        allCategories = allCategories
                            .Where(c => c != null)
                            .GroupBy(c => c.Name)
                            .Select(g => g.First())
                            .ToList();
                    }
                }
            }

            // Don't proceed if category collections are empty 
            if (allCategories == null) { return; }


            // Prepare filters
            ElementCategoryFilter annotationSymbolFilter = new ElementCategoryFilter((BuiltInCategory)(-2003500));
            // The category object is taken from the first instance element in the host with this
            // raw category id, not from the category lists. It is therefore added only when at
            // least one such element exists, within the view when one is given. Otherwise
            // FirstElement gives null and nothing is added.
            Category familyAnnotationSymbol = document.GetCollector(limitingViewId)
                .WhereElementIsNotElementType()
                .WherePasses(annotationSymbolFilter)
                .FirstElement()?.Category;

            // Rooms are handled the same way: their category joins the dictionaries only when the
            // host, or the limiting view, holds at least one room instance.
            ElementCategoryFilter roomFilter = new ElementCategoryFilter(BuiltInCategory.OST_Rooms);
            Category roomCategory = document.GetCollector(limitingViewId)
                .WhereElementIsNotElementType()
                .WherePasses(roomFilter)
                .FirstElement()?.Category;



            // Filter categories to be used 
            if (document.ActiveView == null) { return; }

            // Visibility is tested against the active view, not the limiting view; the return just
            // above ensures that view is not null here. The query is deferred and runs again for
            // each of the three uses below.
            var allModelCategories = allCategories?
                .Where(c => c.get_AllowsVisibilityControl(document.ActiveView));

            // ToList materialises the model categories that accept bound parameters. The resulting
            // list is the one the next steps extend with Add and AddRange.
            var modelCategories = allModelCategories?
                .Where(c => c.CategoryType == CategoryType.Model && c.AllowsBoundParameters)?.ToList();

            // Picks categories by the raw id shown, or by a name ending in "dwg" after lowering
            // case; for example "Plan.DWG" lowers to "plan.dwg" and matches. This test ignores
            // CategoryType and AllowsBoundParameters, so these categories get in even when the
            // model test above left them out.
            var dwgCategories = allModelCategories?
                .Where(
                    c => c.Id?.GetValue() == -2000051
                    || (c.Name?.ToLower()?.EndsWith("dwg") ?? false));

            // AddRange runs the deferred DWG query at this point. Any of these categories already
            // in the list are duplicated for now and removed by the name grouping below.
            if (dwgCategories != null) {  modelCategories?.AddRange(dwgCategories); }


            // Categories found from elements are added even if the view-visibility or model tests
            // would not pass them. A duplicate by name is removed later.
            if (familyAnnotationSymbol != null) { modelCategories?.Add(familyAnnotationSymbol); }
            if (roomCategory != null) { modelCategories?.Add(roomCategory); }

            


            // This is built before subcategories are appended to modelCategories, so it holds only
            // top-level entries; moving it below the AddRange calls would mix subcategories in.
            // Keeping one category per name also stops ToDictionary from throwing on duplicate
            // keys. Example: if host and link both give "Doors", one key remains, holding the
            // host's id.
            ModelCategoriesDict = modelCategories?
                .Where(c => c != null)
                .OrderBy(c => c.Name).GroupBy(c => c.Name).Select(g => g.First())
                .ToDictionary(c => c.Name, c => c.Id.GetValue());


            // Select model subCategories of all model categories directly appended to each one
            var subCategories = allModelCategories?
                .SelectMany(s => s.SubCategories.OfType<Category>().Where(s => s.get_AllowsVisibilityControl(document.ActiveView)));

            // Only model subcategories that accept bound parameters pass, the same test used for
            // top-level categories.
            var modelSubCategories = subCategories?
                .Where(s => s.CategoryType == CategoryType.Model && s.AllowsBoundParameters);

            // modelCategories was already turned into ModelCategoriesDict, so what is appended
            // here affects only the second dictionary.
            if (modelSubCategories != null) {  modelCategories?.AddRange(modelSubCategories); }


            // The room separation lines subcategory is added by id, whatever its type and
            // bound-parameter status. If it also passed the test above, it appears twice until the
            // grouping.
            var parentDrivenSubCategories = subCategories?
                .Where(s => s.Id?.GetValue() == (long)BuiltInCategory.OST_RoomSeparationLines);

            if (parentDrivenSubCategories != null) { modelCategories?.AddRange(parentDrivenSubCategories); }


            // This repeats the sort-and-group over the extended list. Because OrderBy is stable,
            // when a subcategory has the same name as a top-level category, the top-level one,
            // added earlier, keeps the key and its id is stored.
            ModelCategoriesAndSubCategoriesDict = modelCategories?
                .Where(c => c != null)
                .OrderBy(c => c.Name).GroupBy(c => c.Name).Select(g => g.First())
                .ToDictionary(c => c.Name, c => c.Id.GetValue());
        }


        /// <summary>
        ///     Get a list of all documents in a Revit project. 
        /// </summary>
        public static List<Document> GetDocuments(this Document document, bool includeLinkedDocuments = false, ElementId limitingViewId = null)
        {
            // The host goes in first and stays there whatever happens next. Callers therefore get
            // at least the host even when link lookup throws, because the catch below discards the
            // exception.
            var documents = new List<Document>() { document };

            try
            {
                // When includeLinkedDocuments is false, the view id is not used and only the host
                // is returned.
                if (includeLinkedDocuments)
                {
                    List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                    if (linkedDocuments?.Count > 0)
                    {
                        foreach (var linkedDocument in linkedDocuments)
                        {
                            // A file linked through several instances is added only once, so its
                            // elements are collected once by the callers.
                            var linkDoc = linkedDocument.GetLinkDocument();
                            if (!documents.Contains(linkDoc)) { documents.Add(linkDoc); }
                        }
                    }
                }
            }
            catch { }

            return documents;
        }


        /// <summary>
        ///     Get all elemnts of a specific class. 
        /// </summary>
        public static List<T> GetElementsOfClass<T>(this Document document, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<T>();
            // isType picks the branch. For T of ElementType or a subclass the collector returns
            // types, otherwise instances. With T = Element, isType is false, so only instances are
            // returned, never types.
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            // The list holds the host first, then each distinct loaded link document, and the loop
            // below treats them all the same way.
            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            // An exception in any document ends the loop; elements already gathered from earlier
            // documents are still returned.
            try
            {
                foreach (var doc in documents)
                {
                    // A view id that is set limits the host document; GetCollector searches a
                    // linked one whole.
                    var collector = isType ?
                        doc.GetCollector(limitingViewId).WhereElementIsElementType() :
                        doc.GetCollector(limitingViewId).WhereElementIsNotElementType();
                    // OfType<T> narrows the collector's elements to T at run time, and
                    // IsValidObject skips element objects that are no longer valid.
                    elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject));
                }
            }
            catch { }

            return elements;
        }


        /// <summary>
        /// GetElementsOfClass walks distinct documents, but this method walks link instances. A
        /// file placed twice therefore gives each of its elements twice, and each ElementData
        /// carries that instance's transform and the instance itself. Host elements come first in
        /// the list.
        /// </summary>
        public static List<ElementData<T>> GetElementsDataOfClass<T>(this Document document, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<ElementData<T>>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            try
            {
                var collector = isType ?
                    document.GetCollector(limitingViewId).WhereElementIsElementType() :
                    document.GetCollector(limitingViewId).WhereElementIsNotElementType();
                // Host elements get a null transform and a null link instance.
                elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, null, null)));


                if (includeLinkedModels)
                {
                    // With a view id, only link instances visible in that view are visited, but
                    // each visited linked document is searched whole.
                    List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                    if (linkedDocuments?.Count > 0)
                    {
                        foreach (var linkInstance in linkedDocuments)
                        {
                            // The transform is read once per instance and shared by every
                            // ElementData built from that instance.
                            var transform = linkInstance.GetTransform();

                            var collectorLinked = isType ?
                                linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsElementType() :
                                linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsNotElementType();
                            elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, transform, linkInstance)));
                        }
                    }
                }
            }
            catch { }

            return elements;
        }


        /// <summary>
        ///     Get all elemnts of a specific class and category. 
        /// </summary>
        public static List<T> GetElementsOfCategory<T>(this Document document, BuiltInCategory builtInCategory, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // When builtInCategory is INVALID, the category filter is off and every T that has a
            // category is taken. GetBuiltInModelCategory returns INVALID for an unknown name or
            // for either prompt entry.
            var elements = new List<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    // The category branch is chosen inside the loop, so every document is searched
                    // the same way.
                    if (builtInCategory == BuiltInCategory.INVALID)
                    {
                        var collector = isType ?
                            doc.GetCollector(limitingViewId).WhereElementIsElementType() :
                            doc.GetCollector(limitingViewId).WhereElementIsNotElementType();
                        // Category != null drops elements that have no category, which the
                        // unfiltered collector would otherwise include.
                        elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null));
                    }
                    else
                    {
                        // OfCategory is applied before the element-type split. Everything it lets
                        // through belongs to that category, so no category null check is needed.
                        var collector = isType ?
                            doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                            doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                        elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject));
                    }
                }
            }
            catch { }

            return elements;
        }

        /// <summary>
        /// Searches the host first, then each loaded link instance, with the same INVALID rule as
        /// GetElementsOfCategory. Linked results carry their instance and transform, and a file
        /// placed through two instances is read twice.
        /// </summary>
        public static List<ElementData<T>> GetElementsDataOfCategory<T>(this Document document, BuiltInCategory builtInCategory, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<ElementData<T>>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            try
            {
                if (builtInCategory == BuiltInCategory.INVALID)
                {
                    var collector = isType ?
                        document.GetCollector(limitingViewId).WhereElementIsElementType() :
                        document.GetCollector(limitingViewId).WhereElementIsNotElementType();
                    elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null).Select(e => new ElementData<T>(e, null, null)));
                }
                else
                {
                    var collector = isType ?
                        document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                        document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                    elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, null, null)));
                }


                if (includeLinkedModels)
                {
                    List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                    if (linkedDocuments?.Count > 0)
                    {
                        foreach (var linkInstance in linkedDocuments)
                        {
                            var transform = linkInstance.GetTransform();

                            // The category choice is repeated for each link instance so that
                            // linked results follow the same rule as host results.
                            if (builtInCategory == BuiltInCategory.INVALID)
                            {
                                var collectorLinked = isType ?
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsElementType() :
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsNotElementType();
                                elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject && e.Category != null).Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                            else
                            {
                                var collectorLinked = isType ?
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                                elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }

                        }
                    }
                }
            }
            catch { }

            return elements;
        }


        /// <summary>
        ///     Get all elemnts of a specific class and categories. 
        /// </summary>
        public static List<T> GetElementsOfCategories<T>(this Document document, IEnumerable<BuiltInCategory> builtInCategories, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // Results pass through a HashSet, so an element reached by more than one listed
            // category, such as through INVALID plus a specific one, is kept once, as judged by
            // T's equality. The returned list follows the set's enumeration order, not the order
            // of the categories.
            var elements = new List<T>();
            var elementsHashset = new HashSet<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    // builtInCategories is enumerated once per document. An empty sequence gives
                    // an empty result, and a null one throws inside the try, where the exception
                    // is swallowed and an empty list is returned.
                    foreach (var builtInCategory in builtInCategories)
                    {
                        if (builtInCategory == BuiltInCategory.INVALID)
                        {
                            var collector = isType ?
                                doc.GetCollector(limitingViewId).WhereElementIsElementType() :
                                doc.GetCollector(limitingViewId).WhereElementIsNotElementType();
                            elementsHashset.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null));
                        }
                        else
                        {
                            var collector = isType ?
                                doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                                doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                            elementsHashset.AddRange(collector.OfType<T>().Where(e => e.IsValidObject));
                        }
                    }
                }
            }
            catch { }

            // The count test only skips copying an empty set.
            if (elementsHashset?.Count > 0) { elements.AddRange(elementsHashset); }
            return elements;
        }



        /// <summary>
        ///     Get all elemnts of a specific class and model category. 
        /// </summary>
        public static List<T> GetElementsOfModelCategory<T>(this Document document, BuiltInCategory builtInCategory, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // This differs from GetElementsOfCategory only when the category is INVALID: an
            // element is then kept only if its category id is one of ModelCategoriesDict's values.
            // With a null dictionary the comparison is null, == true fails, and nothing is
            // returned for INVALID.
            var elements = new List<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    if (builtInCategory == BuiltInCategory.INVALID)
                    {
                        var collector = isType ?
                            doc.GetCollector(limitingViewId).WhereElementIsElementType() :
                            doc.GetCollector(limitingViewId).WhereElementIsNotElementType();
                        // Values.Any scans the dictionary once per element. With 200 category ids
                        // and 10,000 elements, that is up to two million comparisons.
                        elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null && ModelCategoriesDict?.Values.Any(c => c == e.Category.Id.GetValue()) == true));
                    }
                    else
                    {
                        // A specific category skips the dictionary entirely, so this path works
                        // even before SetAllModelCategories has run.
                        var collector = isType ?
                            doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                            doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                        elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject));
                    }
                }
            }
            catch { }

            return elements;
        }

        /// <summary>
        /// Data variant of GetElementsOfModelCategory. Host elements come first with a null
        /// transform and instance, then the elements of each loaded link instance with that
        /// instance's transform. The dictionary test applies only for INVALID.
        /// </summary>
        public static List<ElementData<T>> GetElementsDataOfModelCategory<T>(this Document document, BuiltInCategory builtInCategory, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<ElementData<T>>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            try
            {
                if (builtInCategory == BuiltInCategory.INVALID)
                {
                    var collector = isType ?
                        document.GetCollector(limitingViewId).WhereElementIsElementType() :
                        document.GetCollector(limitingViewId).WhereElementIsNotElementType();
                    elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null && ModelCategoriesDict?.Values.Any(c => c == e.Category.Id.GetValue()) == true).Select(e => new ElementData<T>(e, null, null)));
                }
                else
                {
                    var collector = isType ?
                        document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                        document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                    elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, null, null)));
                }


                if (includeLinkedModels)
                {
                    List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                    if (linkedDocuments?.Count > 0)
                    {
                        foreach (var linkInstance in linkedDocuments)
                        {
                            var transform = linkInstance.GetTransform();

                            if (builtInCategory == BuiltInCategory.INVALID)
                            {
                                var collectorLinked = isType ?
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsElementType() :
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsNotElementType();
                                elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject && e.Category != null && ModelCategoriesDict?.Values.Any(c => c == e.Category.Id.GetValue()) == true).Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                            else
                            {
                                var collectorLinked = isType ?
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                                elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                        }
                    }
                }
            }
            catch { }

            return elements;
        }



        /// <summary>
        ///     Get all elemnts of a specific class and model categories. 
        /// </summary>
        public static List<T> GetElementsOfModelCategories<T>(this Document document, IEnumerable<BuiltInCategory> builtInCategories, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // Combines the HashSet deduplication of GetElementsOfCategories with the
            // ModelCategoriesDict test used for INVALID.
            var elements = new List<T>();
            var elementsHashset = new HashSet<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    foreach (var builtInCategory in builtInCategories)
                    {
                        if (builtInCategory == BuiltInCategory.INVALID)
                        {
                            var collector = isType ?
                                doc.GetCollector(limitingViewId).WhereElementIsElementType() :
                                doc.GetCollector(limitingViewId).WhereElementIsNotElementType();
                            elementsHashset.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null && ModelCategoriesDict?.Values.Any(c => c == e.Category.Id.GetValue()) == true));
                        }
                        else
                        {
                            var collector = isType ?
                                doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                                doc.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                            elementsHashset.AddRange(collector.OfType<T>().Where(e => e.IsValidObject));
                        }
                    }
                }
            }
            catch { }

            if (elementsHashset?.Count > 0) { elements.AddRange(elementsHashset); }
            return elements;
        }


        /// <summary>
        /// Loops over categories first and documents second, so results are grouped by category.
        /// Nothing is deduplicated: listing INVALID and a specific category returns matching
        /// elements twice. excludeMainDocument skips the host, so with includeLinkedModels only
        /// linked results come back; GetElementsDataCollectionByModelCategorie calls it that way.
        /// </summary>
        public static List<ElementData<T>> GetElementsDataOfModelCategories<T>(this Document document, IEnumerable<BuiltInCategory> builtInCategories, bool includeLinkedModels = false, bool excludeMainDocument = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<ElementData<T>>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            try
            {
                foreach (var builtInCategory in builtInCategories)
                {
                    // With excludeMainDocument true and includeLinkedModels false, nothing is
                    // collected and the result is empty.
                    if (!excludeMainDocument)
                    {
                        if (builtInCategory == BuiltInCategory.INVALID)
                        {
                            var collector = isType ?
                                document.GetCollector(limitingViewId).WhereElementIsElementType() :
                                document.GetCollector(limitingViewId).WhereElementIsNotElementType();
                            elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null && ModelCategoriesDict?.Values.Any(c => c == e.Category.Id.GetValue()) == true).Select(e => new ElementData<T>(e, null, null)));
                        }
                        else
                        {
                            var collector = isType ?
                                document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                                document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                            elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, null, null)));
                        }
                    }

                    if (includeLinkedModels)
                    {
                        // Link instances are queried again for every category. With three
                        // categories and two loaded links, the instances are listed three times
                        // and the links are read six times in all.
                        List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                        if (linkedDocuments?.Count > 0)
                        {
                            foreach (var linkInstance in linkedDocuments)
                            {
                                var transform = linkInstance.GetTransform();

                                if (builtInCategory == BuiltInCategory.INVALID)
                                {
                                    var collectorLinked = isType ?
                                        linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsElementType() :
                                        linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsNotElementType();
                                    elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject && e.Category != null && ModelCategoriesDict?.Values.Any(c => c == e.Category.Id.GetValue()) == true).Select(e => new ElementData<T>(e, transform, linkInstance)));
                                }
                                else
                                {
                                    var collectorLinked = isType ?
                                        linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                                        linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                                    elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, transform, linkInstance)));
                                }

                            }
                        }
                    }
                }
            }
            catch { }

            return elements;
        }


        /// <summary>
        /// Like GetElementsDataOfModelCategory, except that for INVALID an element is kept when its
        /// own category allows bound parameters. It therefore does not depend on
        /// ModelCategoriesDict or on SetAllModelCategories.
        /// </summary>
        public static List<ElementData<T>> GetElementsDataOfParamCategory<T>(this Document document, BuiltInCategory builtInCategory, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<ElementData<T>>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            try
            {
                if (builtInCategory == BuiltInCategory.INVALID)
                {
                    var collector = isType ?
                        document.GetCollector(limitingViewId).WhereElementIsElementType() :
                        document.GetCollector(limitingViewId).WhereElementIsNotElementType();
                    elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject && e.Category != null && e.Category.AllowsBoundParameters).Select(e => new ElementData<T>(e, null, null)));
                }
                else
                {
                    var collector = isType ?
                        document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                        document.GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                    elements.AddRange(collector.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, null, null)));
                }


                if (includeLinkedModels)
                {
                    List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                    if (linkedDocuments?.Count > 0)
                    {
                        foreach (var linkInstance in linkedDocuments)
                        {
                            var transform = linkInstance.GetTransform();

                            if (builtInCategory == BuiltInCategory.INVALID)
                            {
                                var collectorLinked = isType ?
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsElementType() :
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).WhereElementIsNotElementType();
                                elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject && e.Category != null && e.Category.AllowsBoundParameters).Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                            else
                            {
                                var collectorLinked = isType ?
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsElementType() :
                                    linkInstance.GetLinkDocument().GetCollector(limitingViewId).OfCategory(builtInCategory).WhereElementIsNotElementType();
                                elements.AddRange(collectorLinked.OfType<T>().Where(e => e.IsValidObject).Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                        }
                    }
                }
            }
            catch { }

            return elements;
        }




        /// <summary>
        ///     Get all elemnts of a specific class and family name. 
        /// </summary>
        public static List<T> GetElementsOfFamily<T>(this Document document, string familyName, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // Types are matched on their own FamilyName. Instances are matched through the
            // ElementType found from GetTypeId in the element's own document. An instance whose
            // type id finds no ElementType yields null and does not match a non-null familyName.
            // The comparison is exact and case-sensitive.
            var elements = new List<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    if (isType)
                    {
                        // OfType<ElementType> exposes FamilyName for the test, and the final
                        // OfType<T> then drops matching types of other classes.
                        elements.AddRange(doc.GetCollector(limitingViewId)
                            .WhereElementIsElementType()
                            .OfType<ElementType>()
                            .Where(t => t.IsValidObject && t.FamilyName == familyName)
                            .OfType<T>());
                    }
                    else
                    {
                        // OfType<Element> comes first because the predicate needs Element members.
                        // OfType<T> is applied after the match, so instances of other classes in
                        // the family are dropped.
                        elements.AddRange(doc.GetCollector(limitingViewId)
                            .WhereElementIsNotElementType()
                            .OfType<Element>()
                            .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.FamilyName == familyName)
                            .OfType<T>());
                    }
                }
            }
            catch { }

            return elements;
        }

        /// <summary>
        /// Data variant of GetElementsOfFamily that walks link instances instead of distinct
        /// documents. Each linked match carries its instance and transform.
        /// </summary>
        public static List<ElementData<T>> GetElementsDataOfFamily<T>(this Document document, string familyName, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<ElementData<T>>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            try
            {
                if (isType)
                {
                    elements.AddRange(document.GetCollector(limitingViewId)
                        .WhereElementIsElementType()
                        .OfType<ElementType>()
                        .Where(t => t.IsValidObject && t.FamilyName == familyName)
                        .OfType<T>()
                        .Select(e => new ElementData<T>(e, null, null)));
                }
                else
                {
                    elements.AddRange(document.GetCollector(limitingViewId)
                        .WhereElementIsNotElementType()
                        .OfType<Element>()
                        .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.FamilyName == familyName)
                        .OfType<T>()
                        .Select(e => new ElementData<T>(e, null, null)));
                }


                if (includeLinkedModels)
                {
                    List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                    if (linkedDocuments?.Count > 0)
                    {
                        foreach (var linkInstance in linkedDocuments)
                        {
                            var transform = linkInstance.GetTransform();

                            if (isType)
                            {
                                elements.AddRange(linkInstance.GetLinkDocument().GetCollector(limitingViewId)
                                    .WhereElementIsElementType()
                                    .OfType<ElementType>()
                                    .Where(t => t.IsValidObject && t.FamilyName == familyName)
                                    .OfType<T>()
                                    .Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                            else
                            {
                                elements.AddRange(linkInstance.GetLinkDocument().GetCollector(limitingViewId)
                                    .WhereElementIsNotElementType()
                                    .OfType<Element>()
                                    .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.FamilyName == familyName)
                                    .OfType<T>()
                                    .Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                        }
                    }
                }
            }
            catch { }

            return elements;
        }



        /// <summary>
        ///     Get all elemnts of a specific class and family names. 
        /// </summary>
        public static List<T> GetElementsOfFamilies<T>(this Document document, List<string> familyNames, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // Each family name triggers a full collector pass per document, so 4 names over a host
            // plus 2 links make 12 passes. The HashSet keeps an element once, for example when a
            // name appears twice in familyNames.
            var elements = new List<T>();
            var elementsHashset = new HashSet<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    foreach (var familyName in familyNames)
                    {
                        if (isType)
                        {
                            elementsHashset.AddRange(doc.GetCollector(limitingViewId)
                                .WhereElementIsElementType()
                                .OfType<ElementType>()
                                .Where(t => t.IsValidObject && t.FamilyName == familyName)
                                .OfType<T>());
                        }
                        else
                        {
                            elementsHashset.AddRange(doc.GetCollector(limitingViewId)
                                .WhereElementIsNotElementType()
                                .OfType<Element>()
                                .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.FamilyName == familyName)
                                .OfType<T>());
                        }
                    }
                }
            }
            catch { }

            if (elementsHashset?.Count > 0) { elements.AddRange(elementsHashset); }
            return elements;
        }



        /// <summary>
        ///     Get all elemnts of a specific class and type name. 
        /// </summary>
        public static List<T> GetElementsOfType<T>(this Document document, string typeName, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // Same matching as GetElementsOfFamily, but on Name. For an ElementType T the type's
            // own Name is compared; for instances, the Name of the type found through GetTypeId.
            var elements = new List<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    if (isType)
                    {
                        elements.AddRange(doc.GetCollector(limitingViewId)
                            .WhereElementIsElementType()
                            .OfType<ElementType>()
                            .Where(t => t.IsValidObject && t.Name == typeName)
                            .OfType<T>());
                    }
                    else
                    {
                        elements.AddRange(doc.GetCollector(limitingViewId)
                            .WhereElementIsNotElementType()
                            .OfType<Element>()
                            .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.Name == typeName)
                            .OfType<T>());
                    }
                }
            }
            catch { }

            return elements;
        }

        /// <summary>
        /// Data variant of GetElementsOfType. Host results come first, then one batch per loaded
        /// link instance, each carrying that instance's transform.
        /// </summary>
        public static List<ElementData<T>> GetElementsDataOfType<T>(this Document document, string typeName, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var elements = new List<ElementData<T>>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            try
            {
                if (isType)
                {
                    elements.AddRange(document.GetCollector(limitingViewId)
                        .WhereElementIsElementType()
                        .OfType<ElementType>()
                        .Where(t => t.IsValidObject && t.Name == typeName)
                        .OfType<T>()
                        .Select(e => new ElementData<T>(e, null, null)));
                }
                else
                {
                    elements.AddRange(document.GetCollector(limitingViewId)
                        .WhereElementIsNotElementType()
                        .OfType<Element>()
                        .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.Name == typeName)
                        .OfType<T>()
                        .Select(e => new ElementData<T>(e, null, null)));
                }


                if (includeLinkedModels)
                {
                    List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                    if (linkedDocuments?.Count > 0)
                    {
                        foreach (var linkInstance in linkedDocuments)
                        {
                            var transform = linkInstance.GetTransform();

                            if (isType)
                            {
                                elements.AddRange(linkInstance.GetLinkDocument().GetCollector(limitingViewId)
                                    .WhereElementIsElementType()
                                    .OfType<ElementType>()
                                    .Where(t => t.IsValidObject && t.Name == typeName)
                                    .OfType<T>()
                                    .Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                            else
                            {
                                elements.AddRange(linkInstance.GetLinkDocument().GetCollector(limitingViewId)
                                    .WhereElementIsNotElementType()
                                    .OfType<Element>()
                                    .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.Name == typeName)
                                    .OfType<T>()
                                    .Select(e => new ElementData<T>(e, transform, linkInstance)));
                            }
                        }
                    }
                }
            }
            catch { }

            return elements;
        }



        /// <summary>
        ///     Get all elemnts of a specific class and type names. 
        /// </summary>
        public static List<T> GetElementsOfTypes<T>(this Document document, List<string> typeNames, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // Multi-name form of GetElementsOfType. Thanks to the HashSet, a name repeated in
            // typeNames does not duplicate results.
            var elements = new List<T>();
            var elementsHashset = new HashSet<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    foreach (var typeName in typeNames)
                    {
                        if (isType)
                        {
                            elementsHashset.AddRange(doc.GetCollector(limitingViewId)
                                .WhereElementIsElementType()
                                .OfType<ElementType>()
                                .Where(t => t.IsValidObject && t.Name == typeName)
                                .OfType<T>());
                        }
                        else
                        {
                            elementsHashset.AddRange(doc.GetCollector(limitingViewId)
                                .WhereElementIsNotElementType()
                                .OfType<Element>()
                                .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.Name == typeName)
                                .OfType<T>());
                        }
                    }
                }
            }
            catch { }

            if (elementsHashset?.Count > 0) { elements.AddRange(elementsHashset); }
            return elements;
        }


        /// <summary>
        /// Documents are searched in order and the first match is returned, or null when no
        /// document has one.
        /// </summary>
        public static T GetFirstElementOfType<T>(this Document document, string typeName, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // default(T) is null because T is an Element class. Null is returned when no document
            // matches or when an exception interrupts the search before a match.
            var element = default(T);

            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    if (isType)
                    {
                        // FirstOrDefault takes the first match in the order the collector returns
                        // elements.
                        element = doc.GetCollector(limitingViewId)
                                .WhereElementIsElementType()
                                .OfType<ElementType>()
                                .Where(t => t.IsValidObject && t.Name == typeName)
                                .OfType<T>()
                                        .FirstOrDefault();
                    }
                    else
                    {
                        element = doc.GetCollector(limitingViewId)
                                .WhereElementIsNotElementType()
                                .OfType<Element>()
                                .Where(e => e.IsValidObject && (e.Document.GetElement(e.GetTypeId()) as ElementType)?.Name == typeName)
                                .OfType<T>()
                                        .FirstOrDefault();
                    }

                    // Stopping at the first non-null result gives the host priority over links,
                    // because GetDocuments lists the host first.
                    if (element != null) { break; }
                }
            }
            catch { }

            return element;
        }




        /// <summary>
        ///     Get first element of a specific class, family name and type name. 
        /// </summary>
        public static T GetFirstElementOfFamilyAndType<T>(this Document document, string familyAndTypeName, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // The combined string is split by GetFamilyNameMinusTypeName and
            // GetTypeNameMinusFamilyName, and both parts must equal the element's family name and
            // type name. The split is recomputed inside the predicate for every element tested.
            var element = default(T);
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    if (isType)
                    {
                        // The T check comes after FirstOrDefault. The first ElementType matching
                        // both names is taken and then cast, so if that match is not a T, the
                        // result for this document is null and the search moves on.
                        element = doc.GetCollector(limitingViewId)
                                .WhereElementIsElementType()
                                .OfType<ElementType>()
                                .Where(t => t.IsValidObject)
                                .FirstOrDefault(t => familyAndTypeName.GetFamilyNameMinusTypeName() == t?.FamilyName
                                        && familyAndTypeName.GetTypeNameMinusFamilyName() == t?.Name) as T;
                    }
                    else
                    {
                        // For instances, the type is looked up twice per element, once for the
                        // family name and once for the type name.
                        element = doc.GetCollector(limitingViewId)
                                .WhereElementIsNotElementType()
                                .OfType<Element>()
                                .Where(e => e.IsValidObject)
                                .FirstOrDefault(e => familyAndTypeName.GetFamilyNameMinusTypeName()
                                        == (e.Document.GetElement(e.GetTypeId()) as ElementType)?.FamilyName
                                        && familyAndTypeName.GetTypeNameMinusFamilyName()
                                        == (e.Document.GetElement(e.GetTypeId()) as ElementType)?.Name) as T;
                    }

                    // As in GetFirstElementOfType, a match in the host ends the search before any
                    // link is read.
                    if (element != null) { break; }
                }
            }
            catch { }

            return element;
        }



        /// <summary>
        ///     Get all elemnts of a specific class and name. 
        /// </summary>
        public static List<T> GetElementsByClassAndName<T>(this Document document, string name, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            // Compares each element's own Name property exactly, whereas GetElementsOfType
            // compares the Name of the element's type.
            var elements = new List<T>();
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    var collector = isType ?
                                doc.GetCollector(limitingViewId).WhereElementIsElementType() :
                                doc.GetCollector(limitingViewId).WhereElementIsNotElementType();

                    // Results from host and links are joined without deduplication, but
                    // GetDocuments already lists each linked file once.
                    elements.AddRange(collector.OfType<T>()
                                    .Where(e => e.IsValidObject && e.Name == name));
                }
            }
            catch { }

            return elements;
        }


        /// <summary>
        /// Single-result form of GetElementsByClassAndName. It returns null when no document has a
        /// T with that name.
        /// </summary>
        public static T GetFirstElementByClassAndName<T>(this Document document, string name, bool includeLinkedModels = false, ElementId limitingViewId = null) where T : Element
        {
            var element = default(T);
            var isType = typeof(T).IsSameOrSubclass(typeof(ElementType));

            List<Document> documents = document.GetDocuments(includeLinkedModels, limitingViewId);

            try
            {
                foreach (var doc in documents)
                {
                    var collector = isType ?
                                doc.GetCollector(limitingViewId).WhereElementIsElementType() :
                                doc.GetCollector(limitingViewId).WhereElementIsNotElementType();

                    // As in GetFirstElementOfType, the search stops at the first document with a
                    // match.
                    element = collector.OfType<T>().Where(e => e.IsValidObject && e.Name == name).FirstOrDefault();
                    if (element != null) { break; }
                }
            }
            catch { }

            return element;
        }


        /// <summary>
        ///     Get a collection of elements and element types filtered by model categories,
        ///     split into local and linked ones. 
        /// </summary>
        public static ElementsCollection GetElementsCollectionByModelCategories(this Document document, List<BuiltInCategory> builtInCategories, bool includeLinkedModels = false, ElementId limitingViewId = null)
        {
            // Local lists come from the host only, because includeLinkedModels is passed as false.
            // Linked lists are filled per loaded instance, so a file placed twice contributes its
            // elements twice. Each link has its own try, so a link that throws may leave its lists
            // partly filled, and the loop goes on with the next link.
            List<Element> localElements = new List<Element>();
            List<ElementType> localElementTypes = new List<ElementType>();

            List<Element> linkedElements = new List<Element>();
            List<ElementType> linkedElementTypes = new List<ElementType>();


            // Collect local elements of the selected categories
            localElements.AddRange(
                document.GetElementsOfModelCategories<Element>(builtInCategories, false, limitingViewId)
            );

            // Collect local elements types of the selected categories
            localElementTypes.AddRange(
                document.GetElementsOfModelCategories<ElementType>(builtInCategories, false, limitingViewId)
            );

            // Collect linked elements of the selected categories
            if (includeLinkedModels)
            {
                List<RevitLinkInstance> linkedDocuments = document.GetLinkedModels(limitingViewId);

                if (linkedDocuments?.Count > 0)
                {
                    foreach (RevitLinkInstance instance in linkedDocuments)
                    {
                        try
                        {
                            // Inside a link, GetElementsOfModelCategories searches the linked
                            // document whole and still applies the ModelCategoriesDict test for
                            // INVALID.
                            linkedElements.AddRange(
                                instance.GetLinkDocument().GetElementsOfModelCategories<Element>(builtInCategories, false, limitingViewId)
                            );

                            linkedElementTypes.AddRange(
                                instance.GetLinkDocument().GetElementsOfModelCategories<ElementType>(builtInCategories, false, limitingViewId)
                            );
                        }
                        catch
                        { }
                    }
                }
            }



            // The four lists are handed over as built, without further filtering in this method.
            var elementsCollection = new ElementsCollection
            {
                LocalElements = localElements,
                LocalElementTypes = localElementTypes,
                LinkedElements = linkedElements,
                LinkedElementTypes = linkedElementTypes,
            };

            return elementsCollection;
        }



        /// <summary>
        /// Fills local elements, types and materials from the host. With includeLinkedModels, it
        /// also fills linked elements and types through GetElementsDataOfModelCategories, with
        /// excludeMainDocument set so host elements are not repeated.
        /// </summary>
        public static ElementsDataCollection GetElementsDataCollectionByModelCategorie(this Document document, List<BuiltInCategory> builtInCategories, bool includeLinkedModels = false, ElementId limitingViewId = null)
        {
            List<ElementData<Element>> localElements = new List<ElementData<Element>>();
            List<ElementData<ElementType>> localElementTypes = new List<ElementData<ElementType>>();
            // Materials are collected through GetElementsDataOfClass<Material> without the view id
            // or links. They come from the whole host, not limited to the view like the elements.
            List<ElementData<Material>> localMaterials = new List<ElementData<Material>>();

            List<ElementData<Element>> linkedElements = new List<ElementData<Element>>();
            List<ElementData<ElementType>> linkedElementTypes = new List<ElementData<ElementType>>();


            // Collect local elements of the selected categories
            localElements.AddRange(
                document.GetElementsDataOfModelCategories<Element>(builtInCategories, false, false, limitingViewId)
            );

            // Collect local elements types of the selected categories
            localElementTypes.AddRange(
                document.GetElementsDataOfModelCategories<ElementType>(builtInCategories, false, false, limitingViewId)
            );

            // Collect materials
            localMaterials.AddRange(
                document.GetElementsDataOfClass<Material>(false)
            );

            // Collect linked elements of the selected categories
            if (includeLinkedModels)
            {
                // Passing includeLinkedModels and excludeMainDocument both as true returns only
                // link results, each with its instance and transform. With no links loaded, these
                // lists stay empty.
                linkedElements.AddRange(
                    document.GetElementsDataOfModelCategories<Element>(builtInCategories, true, true, limitingViewId)
                );

                linkedElementTypes.AddRange(
                    document.GetElementsDataOfModelCategories<ElementType>(builtInCategories, true, true, limitingViewId)
                );
            }


            var elementsDataCollection = new ElementsDataCollection
            {
                LocalElements = localElements,
                LocalElementTypes = localElementTypes,
                LocalMaterials = localMaterials,
                LinkedElements = linkedElements,
                LinkedElementTypes = linkedElementTypes,
            };

            return elementsDataCollection;
        }




        /// <summary>
        ///     Get a list of all loaded linked models. 
        /// </summary>
        public static List<RevitLinkInstance> GetLinkedModels(this Document document, ElementId limitingViewId = null)
        {
            // An instance whose GetLinkDocument is null, such as an unloaded link, is left out, so
            // callers can read the linked document without a null check. There is one entry per
            // placement, so the same file can appear several times. With a view id, only instances
            // the view can show are listed.
            return document.GetCollector(limitingViewId)
                .OfClass(typeof(RevitLinkInstance))
                .Cast<RevitLinkInstance>()
                .Where(f => f.GetLinkDocument() != null)
                .ToList();
        }

        /// <summary>
        ///     Get the first instance of a linked document. 
        /// </summary>
        public static RevitLinkInstance GetFirstLinkInstanceOfDocument(this Document mainDocument, Document linkedDocument, ElementId limitingViewId = null)
        {
            // For an unloaded link, GetLinkDocument gives null, which ?. and == true turn into no
            // match. Returns null when no instance, visible in the view if one is given, shows
            // linkedDocument.
            return mainDocument.GetCollector(limitingViewId)
                .OfClass(typeof(RevitLinkInstance))
                .Cast<RevitLinkInstance>()
                .FirstOrDefault(f => f.GetLinkDocument()?.Equals(linkedDocument) == true);
        }

        /// <summary>
        ///     Get all instances of a linked document. 
        /// </summary>
        public static List<RevitLinkInstance> GetLinkInstancesOfDocument(this Document mainDocument, Document linkedDocument, ElementId limitingViewId = null)
        {
            // Same test as GetFirstLinkInstanceOfDocument, but returns every matching placement.
            // An empty list means none was found.
            return mainDocument.GetCollector(limitingViewId)
                .OfClass(typeof(RevitLinkInstance))
                .OfType<RevitLinkInstance>()
                .Where(f => f.GetLinkDocument()?.Equals(linkedDocument) == true)
                .ToList();
        }



        /// <summary>
        /// For a reference picked in a link, document.GetElement returns the RevitLinkInstance, and
        /// CreateReferenceInLink turns the reference into one valid in the linked document. The
        /// result is null if the referenced element is not a link instance, the link is unloaded,
        /// or the element found is not a T.
        /// </summary>
        public static T GetElementFromRerence<T>(this Document document, Reference reference, bool fromLinkedModel) where T : Element
        {
            if (!fromLinkedModel)
            {
                return document.GetElement(reference) as T;
            }

            return (document.GetElement(reference) as RevitLinkInstance)
                ?.GetLinkDocument()?.GetElement(reference.CreateReferenceInLink()) as T;
        }

        /// <summary>
        /// Always returns an ElementData object. When the lookup fails its element is null, and for
        /// a non-link reference with fromLinkedModel true, the transform and instance are null as
        /// well.
        /// </summary>
        public static ElementData<T> GetElementDataFromRerence<T>(this Document document, Reference reference, bool fromLinkedModel) where T : Element
        {
            ElementData<T> elementData;

            if (fromLinkedModel)
            {
                // The instance is captured once, so the same object supplies the linked element,
                // its transform and the instance stored in the result.
                var linkInstance = document.GetElement(reference) as RevitLinkInstance;

                elementData = new ElementData<T>(
                    linkInstance?.GetLinkDocument()?.GetElement(reference.CreateReferenceInLink()) as T,
                    linkInstance?.GetTransform(),
                    linkInstance);
            }
            else
            {
                elementData = new ElementData<T>(
                    document.GetElement(reference) as T,
                    null,
                    null);
            }

            return elementData;
        }

        #endregion
    }
}
