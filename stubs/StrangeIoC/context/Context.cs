// Stand-in for StrangeIoC (strange.extensions.context.impl.Context).
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
	/// <summary>
	/// Starts up in its constructor: addCoreComponents(), then (unless MANUAL_MAPPING, in which case
	/// the caller calls Start()) mapBindings(), postBindings() and (unless MANUAL_LAUNCH) Launch().
	/// </summary>
	public abstract class Context : IContext
	{
		/// <summary>The first context made; cleared when it is removed or the engine resets.</summary>
		public static Context firstContext;

		static Context()
		{
			EngineLoop.Resetting += () => firstContext = null;
		}

		protected ContextStartupFlags startupFlags;

		public Context(object view, ContextStartupFlags flags)
		{
			if (firstContext == null)
				firstContext = this;
			startupFlags = flags;
			contextView = view;
			IContextView iview = view as IContextView;
			if (iview != null)
				iview.context = this;
			addCoreComponents();
			if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0)
				Start();
		}

		public object contextView { get; protected set; }

		public virtual void Start()
		{
			mapBindings();
			postBindings();
			if ((startupFlags & ContextStartupFlags.MANUAL_LAUNCH) == 0)
				Launch();
		}

		protected virtual void addCoreComponents()
		{
		}

		protected virtual void mapBindings()
		{
		}

		protected virtual void postBindings()
		{
		}

		public virtual void Launch()
		{
		}

		/// <summary>Called when the context view is destroyed.</summary>
		public virtual void OnRemove()
		{
			if (firstContext == this)
				firstContext = null;
		}

		public abstract void AddView(object view);
		public abstract void RemoveView(object view);
		public abstract void EnableView(object view);
		public abstract void DisableView(object view);
	}
}
