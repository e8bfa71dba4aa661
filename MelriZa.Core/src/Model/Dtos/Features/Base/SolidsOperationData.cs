/*
 * Holds the options for a SolidsOperation run as a serializable object that raises PropertyChanged
 * only on real changes: the source elements, an interaction, the operation and two flags. Each
 * setter compares the value with its backing field and returns when they are equal. Otherwise it
 * stores the value and notifies with the matching PropertyChangedEventArgsCache member.
 */
namespace MelriZa.Model.Dtos.Features.Base
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
	using MelriZa.Enums;
	using MelriZa.Enums.MainStructure;

	[Serializable]
	public class SolidsOperationData : ISolidsOperationData,
	                                   IOperationData,
	                                   INotifyPropertyChanged
	{
		private SourceElements _sourceElements;

		private SolidsInteraction _interaction;

		private SolidsOperation _operation;

		private bool _isJoinPermissionAllowed;

		private bool _isCutSplitFaces;

		public SourceElements SourceElements
		{
			get => this._sourceElements;
			set
			{
				// Returning on equal values means that writing the current value again, for
				// example from a two-way binding, raises no event.
				if (this._sourceElements == value)
					return;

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
					return;

				this._interaction = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.Interaction);
			}
		}

		public SolidsOperation Operation
		{
			get => this._operation;
			set
			{
				if (this._operation == value)
					return;

				this._operation = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.Operation);
			}
		}

		public bool IsJoinPermissionAllowed
		{
			get => this._isJoinPermissionAllowed;
			set
			{
				if (this._isJoinPermissionAllowed == value)
					return;

				this._isJoinPermissionAllowed = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.IsJoinPermissionAllowed);
			}
		}

		public bool IsCutSplitFaces
		{
			get => this._isCutSplitFaces;
			set
			{
				if (this._isCutSplitFaces == value)
					return;

				this._isCutSplitFaces = value;
				this.OnPropertyChanged(PropertyChangedEventArgsCache.IsCutSplitFaces);
			}
		}

		/// <summary>
		/// Only the delegate field is excluded; the five data fields are serialized. After
		/// deserialization PropertyChanged is null until a handler subscribes again.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			// Reading the event into a local once makes the null test and the call use the same
			// delegate, even if handlers are added or removed concurrently.
			PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
			if (propertyChangedEventHandler == null)
			{
				return;
			}

			propertyChangedEventHandler(this, eventArgs);
		}
	}
}
