// Stand-in for StrangeIoC (strange.extensions.context.impl.MVCSContext).
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.framework.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
	/// <summary>
	/// The context the game's contexts derive from. It binds GameObject named CONTEXT_VIEW (the
	/// context view's GameObject), IInjectionBinder and IInstanceProvider (its binder), IContext named
	/// CONTEXT (itself) and IMediationBinder; after mapBindings() it injects the context view and
	/// registers the views already below it.
	/// </summary>
	public class MVCSContext : CrossContext
	{
		public MVCSContext(MonoBehaviour view) : this(view, ContextStartupFlags.AUTOMATIC)
		{
		}

		public MVCSContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
		{
		}

		public IMediationBinder mediationBinder { get; protected set; }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			mediationBinder = new MediationBinder(injectionBinder);
			injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder).ToInject(false);
			injectionBinder.Bind<IInstanceProvider>().ToValue(injectionBinder).ToInject(false);
			injectionBinder.Bind<IContext>().ToValue(this).ToName(ContextKeys.CONTEXT).ToInject(false);
			injectionBinder.Bind<IMediationBinder>().ToValue(mediationBinder).ToInject(false);
			injectionBinder.Bind<GameObject>().ToValue(((MonoBehaviour)contextView).gameObject)
				.ToName(ContextKeys.CONTEXT_VIEW).ToInject(false);
		}

		protected override void postBindings()
		{
			base.postBindings();
			MonoBehaviour root = (MonoBehaviour)contextView;
			injectionBinder.injector.Inject(root);
			foreach (View view in root.GetComponentsInChildren<View>(true))
				if (!view.registeredWithContext)
					view.registerWith(this);
		}

		public override void AddView(object view)
		{
			injectionBinder.injector.Inject(view);
			mediationBinder.Trigger(MediationEvent.AWAKE, (IView)view);
		}

		public override void RemoveView(object view)
		{
			mediationBinder.Trigger(MediationEvent.DESTROYED, (IView)view);
			injectionBinder.injector.Uninject(view);
		}

		public override void EnableView(object view)
		{
			mediationBinder.Trigger(MediationEvent.ENABLED, (IView)view);
		}

		public override void DisableView(object view)
		{
			mediationBinder.Trigger(MediationEvent.DISABLED, (IView)view);
		}
	}
}
