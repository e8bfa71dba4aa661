// Stand-in for the Revit API, written for this project: the document keeps its elements in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private static readonly ApplicationServices.Application application = new ApplicationServices.Application();
        private readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();
        private readonly List<Action> journal = new List<Action>();
        private long nextId = 1;
        private View activeView;

        /// <summary>Host side (examples and tests): an empty model.</summary>
        public Document()
        {
            Create = new Creation.Document(this);
            Settings = new Settings(this);
        }

        public Creation.Document Create { get; }
        public Settings Settings { get; }
        public ApplicationServices.Application Application => application;
        /// <summary>Host side: the file path (empty for a model never saved).</summary>
        public string PathName { get; set; } = "";
        public bool IsLinked { get; internal set; }
        public bool IsFamilyDocument => false;
        public bool IsValidObject => true;
        public bool IsModifiable => OpenTransactions > 0;

        /// <summary>Host side sets the view the user works in.</summary>
        public View ActiveView
        {
            get => activeView;
            set { if (value is not null && value.Document != this) throw new ArgumentException("The view belongs to another document."); activeView = value; }
        }

        public Units GetUnits() => new Units();

        // ---- elements ----

        internal void AddElement(Element element)
        {
            element.Id = new ElementId(nextId++);
            elements[element.Id.Value] = element;
            Record(() => elements.Remove(element.Id.Value));
        }

        internal bool Contains(Element element) => element.Id is not null && elements.TryGetValue(element.Id.Value, out Element e) && e == element;
        internal IEnumerable<Element> Elements => elements.Values.ToList();
        internal IEnumerable<T> ElementsOf<T>() where T : Element => elements.Values.OfType<T>().ToList();

        public Element GetElement(ElementId id) => id is not null && elements.TryGetValue(id.Value, out Element e) ? e : null;
        public Element GetElement(Reference reference) => reference is null ? null : GetElement(reference.ElementId);

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new[] { elementId });

        /// <summary>Deletes the elements with what depends on them (hosted instances, parts, sweeps); gives every id deleted.</summary>
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            var deleted = new List<ElementId>();
            var pending = new Queue<Element>(elementIds.Select(GetElement).Where(e => e is not null));
            while (pending.Count > 0)
            {
                Element e = pending.Dequeue();
                if (!elements.Remove(e.Id.Value)) continue;
                Record(() => elements[e.Id.Value] = e);
                deleted.Add(e.Id);
                foreach (Element d in elements.Values.Where(x => x.DependsOn(e)).ToList()) pending.Enqueue(d);
            }
            Joins.RemoveAll(deleted);
            return deleted;
        }

        /// <summary>The stand-in works out geometry each time it is asked for, so there is nothing to bring up to date.</summary>
        public void Regenerate() { }

        public PlanTopology get_PlanTopology(Level level) => new PlanTopology(this, level);

        // ---- joins and cuts kept by the document ----

        internal readonly JoinTable Joins = new JoinTable();

        // ---- transactions: each change records how to undo it while a transaction is open ----

        internal int OpenScopes, OpenTransactions;
        internal int JournalMark => journal.Count;

        internal void Record(Action undo)
        {
            if (OpenScopes > 0) journal.Add(undo);
        }

        internal void UndoTo(int mark)
        {
            int open = OpenScopes;
            OpenScopes = 0;
            for (int i = journal.Count - 1; i >= mark; i--) journal[i]();
            journal.RemoveRange(mark, journal.Count - mark);
            OpenScopes = open;
        }

        internal void ForgetJournal() => journal.Clear();
    }

    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; }
    }

    /// <summary>One category object per built-in category, made when first asked for.</summary>
    public class Categories : IEnumerable
    {
        private readonly Document document;
        private readonly Dictionary<BuiltInCategory, Category> made = new Dictionary<BuiltInCategory, Category>();
        private readonly List<Category> custom = new List<Category>();
        private long nextCustomId = -3000001;
        internal Categories(Document document) { this.document = document; }

        /// <summary>A new category that is not built in, with subcategories of the names given.</summary>
        internal Category AddCustom(string name, IEnumerable<string> subCategoryNames)
        {
            var subs = subCategoryNames.Select(n => new Category(document, new ElementId(nextCustomId--), n, new List<Category>())).ToList();
            var category = new Category(document, new ElementId(nextCustomId--), name, subs);
            custom.Add(category);
            return category;
        }

        internal Category Get(BuiltInCategory key)
        {
            if (key == BuiltInCategory.INVALID) return null;
            if (!made.TryGetValue(key, out Category c)) made[key] = c = new Category(document, key);
            return c;
        }

        public IEnumerator GetEnumerator() =>
            Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>().Concat(made.Keys).Distinct()
                .Select(Get).Where(c => c is not null).Concat(custom).ToList().GetEnumerator();
    }
}
