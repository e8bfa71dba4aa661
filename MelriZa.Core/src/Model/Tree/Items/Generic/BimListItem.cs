/*
 * Models a tree item carrying a type id, link instance id, family and category names, a category
 * enum and a list of typed children. Setters skip equal values and otherwise store the value and
 * call RaisePropertyChanged. Clone and Duplicate both walk the children recursively and build each
 * new node through T's parameterless constructor. Clone carries over more of the inherited fields
 * than Duplicate. ToCSVString and ToString render the same three fields with different separators.
 */
using System;
using System.Collections.Generic;
using MelriZa.Abstractions.Model.Tree.Items;

namespace MelriZa.Model.Tree.Items.Generic;

/// <summary>
/// The self-referencing constraint lets Clone, Duplicate and Children use the concrete derived type
/// rather than the base.
/// </summary>
public class BimListItem<T> : ListItem where T : BimListItem<T>, new()
{
    #region Public Properties

    public long TypeIdValue
    {
        get => type_id_value;
        set
        {
            if (type_id_value == value)
            {
                return;
            }

            type_id_value = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// The type id as a nullable value, read by callers that test for a missing type.
    /// </summary>
    public long? TypeId => TypeIdValue;

    public long LinkInstanceIdValue
    {
        get => link_instance_id_value;
        set
        {
            if (link_instance_id_value == value)
            {
                return;
            }

            link_instance_id_value = value;
            RaisePropertyChanged();
        }
    }

    public string FamilyName
    {
        get => family_name;
        set
        {
            if (string.Equals(family_name, value))
            {
                return;
            }

            family_name = value;
            RaisePropertyChanged();
        }
    }

    public string CategoryName
    {
        get => category_name;
        set
        {
            if (string.Equals(category_name, value))
            {
                return;
            }

            category_name = value;
            RaisePropertyChanged();
        }
    }

    public Enums.ArqerCategory ArqerCategory
    {
        get => arqer_category;
        set
        {
            if (arqer_category == value)
            {
                return;
            }

            arqer_category = value;
            RaisePropertyChanged();
        }
    }

    public List<T> Children { get => children;
        set
        {
            // Lists are compared by reference, so reassigning the same instance raises nothing.
            // Add or Remove on the list raise nothing here either.
            if (Equals(children, value))
            {
                return;
            }

            children = value;
            RaisePropertyChanged();
        } }

    #endregion

    #region Private Fields

    private long type_id_value;
    private long link_instance_id_value;
    private string family_name = string.Empty;
    private string category_name = string.Empty;
    private Enums.ArqerCategory arqer_category;
    private List<T> children;

    #endregion

    #region Constructor

    /// <summary>
    /// Each new instance gets a fresh Guid string as Uid, an empty Children list that Clone and
    /// Duplicate add to, and -1 as its link instance id.
    /// </summary>
    public BimListItem()
    {
        Uid = Guid.NewGuid().ToString();
        IsChecked = false;
        Children = new List<T>();
        RelatedIds = new HashSet<long>();
        LinkInstanceIdValue = -1;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a copy of the item and its children, optionally preserving the unique identifier (UID).
    /// </summary>
    public virtual T Clone(bool cloneId = true)
    {
        // A fresh T already has its own new Uid and empty Children from the constructor. The
        // initializer copies ids, names, category, related ids, position and parent links onto it.
        T clone = new()
        {
            IdValue = IdValue,
            TypeIdValue = TypeIdValue,
            LinkInstanceIdValue = LinkInstanceIdValue,
            FamilyName = FamilyName,
            CategoryName = CategoryName,
            ArqerCategory = ArqerCategory,
            RelatedIds = RelatedIds,
            Index = Index,
            ItemNumber = ItemNumber,
            ParentGuid = ParentGuid,
            ParentIdValue = ParentIdValue,
            Operation = Operation
        };

        // When cloneId is false, the clone keeps the Guid its constructor generated and so differs
        // from the original's.
        if (cloneId)
        {
            clone.Uid = Uid;
        }

        clone.IsChecked = IsChecked;

        // Each child is cloned with the same flag, so the whole subtree is copied. A node with two
        // children, each having one child, takes five Clone calls in all.
        if (Children.Count > 0)
        {
            foreach (T child in Children)
            {
                clone.Children.Add(child.Clone(cloneId));
            }
        }

        return clone;
    }

    /// <summary>
    /// Creates a shallow copy-like duplicate, selectively duplicating some properties.
    /// </summary>
    public virtual T Duplicate(bool duplicateId = false)
    {
        // Unlike Clone, this copies no RelatedIds, Index, ItemNumber, parent links or IsChecked,
        // so these keep whatever a fresh T starts with, such as an empty related-id set.
        T duplicate = new()
        {
            IdValue = IdValue,
            TypeIdValue = TypeIdValue,
            LinkInstanceIdValue = LinkInstanceIdValue,
            FamilyName = FamilyName,
            CategoryName = CategoryName,
            ArqerCategory = ArqerCategory,
            Operation = Operation
        };

        // duplicateId defaults to false, so by default the duplicate and all its children get new
        // Uids.
        if (duplicateId)
        {
            duplicate.Uid = Uid;
        }

        if (Children.Count > 0)
        {
            foreach (T child in Children)
            {
                duplicate.Children.Add(child.Duplicate(duplicateId));
            }
        }

        return duplicate;
    }

    public virtual string ToCSVString()
    {
        // Joins id, family name and name with semicolons: id 42, family Door and name D1 give
        // "42;Door;D1".
        return IdValue + ";" + FamilyName + ";" + Name;
    }

    #endregion
    
    #region ToString

    public override string ToString()
    {
        // Uses the same three fields with spaced en dashes, giving "42 – Door – D1" for the
        // example above.
        return IdValue + " – " + FamilyName + " – " + Name;
    }

    #endregion
}
