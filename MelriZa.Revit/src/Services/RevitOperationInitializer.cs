/*
 * Hands out one shared host operation per requested interface type, all built around the same
 * Revit application object. The first request for an interface creates the matching concrete
 * operation and keeps it in a list, and later requests for the same interface get that same
 * instance back. An interface type with no matching branch yields null.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Services.Operations;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Services;

public class RevitOperationInitializer : IOperationInitializer
{
	#region Private Data
	private readonly IRevitApp app;
	private readonly List<IHostOperation> operations;
	#endregion

	#region Constructors
	public RevitOperationInitializer(IRevitApp app)
	{
		this.app = app;

		operations = new List<IHostOperation>();
	}
	#endregion

	#region Methods
	public T InitializeHostOperation<T, T1>() where T : class, IHostOperation where T1 : BimListItem<T1>, IListItem<T1>, new()
	{
		var o = default(T);

		// The cache is searched by assignability to T, so the first stored operation implementing
		// T is returned, whatever T1 it was built for.
		var op = operations.FirstOrDefault(o => o is T);

		if (op is not null)
			return op as T;

		// The chain compares exact closed generic types, so asking for a concrete class instead of
		// its interface matches no branch. IBuildModelOperation maps to the non-generic
		// BuildModelOperation.
		if (typeof(T) == typeof(IFilterOperation<T1>))
			o = new FilterOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IWallsOperation<T1>))
			o = new WallsOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IWallEndOperation<T1>))
			o = new WallEndOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IFramesOperation<T1>))
			o = new FramesOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IHorizontalElemsOperation<T1>))
			o = new HorizontalElemsOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IPartsOperation<T1>))
			o = new PartsOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IPatternsOperation<T1>))
			o = new PatternsOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IInteractionChecker<T1>))
			o = new InteractionChecker<T1>(app) as T;
		else if (typeof(T) == typeof(ISolidsOperation<T1>))
			o = new SolidsOperation<T1>(app) as T;
		else if (typeof(T) == typeof(IBuildModelOperation<T1>))
			o = new BuildModelOperation(app) as T;

		// Only successful constructions are cached, so an unmatched type is tried again on each
		// call and keeps returning null.
		if (o is not null)
			operations.Add(o);

		return o;
	}
	#endregion
}
