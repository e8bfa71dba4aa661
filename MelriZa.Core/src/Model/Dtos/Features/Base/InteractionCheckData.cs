/*
 * Holds the settings for an interaction check as a serializable object that tells listeners when a
 * value changes. Every property setter follows the same path. It compares the incoming value with
 * the backing field and returns early when they match. Otherwise it stores the value and passes
 * the matching PropertyChangedEventArgsCache member to OnPropertyChanged. Because of the early
 * return, assigning the same value twice raises the event only once. The event's delegate is kept
 * out of serialization, so a deserialized copy starts with no subscribers.
 */
namespace MelriZa.Model.Dtos.Features.Base
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
	using MelriZa.Enums;
	using MelriZa.Enums.MainStructure;
	using MelriZa.Enums.Modes;

	[Serializable]
	public class InteractionCheckData : IInteractionCheckData,
	                                    IOperationData,
	                                    INotifyPropertyChanged
	{
		private SourceElements _sourceElements;

		private SolidsInteraction _interaction;

		private string _interactionCategoryName;

		private bool _includeLinkedModels;

		private bool _isNewCheck;

		private bool _isAdjacencyAllowed;

		private bool _excludeStructural;

		private bool _excludeNonStructural;

		public SourceElements SourceElements
		{
			get => this._sourceElements;
			set
			{
				if (this._sourceElements == value)
				{
					return;
				}

				this._sourceElements = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.SourceElements);
			}
		}

		public SolidsInteraction Interaction
		{
			get => this._interaction;
			set
			{
				if (this._interaction == value)
				{
					return;
				}

				this._interaction = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.Interaction);
			}
		}

		public string InteractionCategoryName
		{
			get => this._interactionCategoryName;
			set
			{
				// Ordinal comparison is case-sensitive and treats two nulls as equal. Setting null
				// over null raises nothing, while "Wall" to "wall", or null to an empty string,
				// each count as a change.
				if (string.Equals(this._interactionCategoryName, value, StringComparison.Ordinal))
				{
					return;
				}

				this._interactionCategoryName = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.InteractionCategoryName);
			}
		}

		public bool IncludeLinkedModels
		{
			get => this._includeLinkedModels;
			set
			{
				if (this._includeLinkedModels == value)
				{
					return;
				}

				this._includeLinkedModels = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.IncludeLinkedModels);
			}
		}

		public bool IsNewCheck
		{
			get => this._isNewCheck;
			set
			{
				if (this._isNewCheck == value)
				{
					return;
				}

				this._isNewCheck = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.IsNewCheck);
			}
		}

		public bool IsAdjacencyAllowed
		{
			get => this._isAdjacencyAllowed;
			set
			{
				if (this._isAdjacencyAllowed == value)
				{
					return;
				}

				this._isAdjacencyAllowed = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.IsAdjacencyAllowed);
			}
		}

		public bool ExcludeStructural
		{
			get => this._excludeStructural;
			set
			{
				if (this._excludeStructural == value)
				{
					return;
				}

				this._excludeStructural = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.ExcludeStructural);
			}
		}

		public bool ExcludeNonStructural
		{
			get => this._excludeNonStructural;
			set
			{
				if (this._excludeNonStructural == value)
				{
					return;
				}

				this._excludeNonStructural = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.ExcludeNonStructural);
			}
		}

		/// <summary>
		/// The attribute targets the compiler-generated delegate field. Subscribers are therefore
		/// not written by binary serialization and need not be serializable themselves.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			// Copying the delegate to a local before the null test means a handler removed on
			// another thread between the test and the call cannot cause a NullReferenceException.
			PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
			if (propertyChangedEventHandler == null)
			{
				return;
			}

			propertyChangedEventHandler(this, eventArgs);
		}
	}
}
