// Stand-in for StrangeIoC (strange.extensions.context.impl.CrossContext).
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
	/// <summary>
	/// A context with its own injection binder, whose CrossContext() bindings go to one binder
	/// shared by every context (made anew with each first context, dropped when the engine resets).
	/// </summary>
	public abstract class CrossContext : Context
	{
		static IInjectionBinder sharedCrossContextBinder;

		static CrossContext()
		{
			EngineLoop.Resetting += () => sharedCrossContextBinder = null;
		}

		public CrossContext(object view, ContextStartupFlags flags) : base(view, flags)
		{
		}

		public ICrossContextInjectionBinder injectionBinder { get; protected set; }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			if (firstContext == this || sharedCrossContextBinder == null)
				sharedCrossContextBinder = new InjectionBinder();
			injectionBinder = new InjectionBinder();
			injectionBinder.CrossContextBinder = sharedCrossContextBinder;
		}

		/// <summary>Releases the singletons this context's binder made (their [Deconstruct] methods run).</summary>
		public override void OnRemove()
		{
			((InjectionBinder)injectionBinder).ReleaseAll();
			base.OnRemove();
		}
	}
}
