/*
 * Promise contracts with zero to three typed values: listeners register through Then, Progress,
 * Fail and Finally, and producers report results through Dispatch, ReportProgress and ReportFail.
 */
using System;

namespace strange.extensions.promise.api
{
    public interface IBasePromise
    {
        /// <summary>
        /// These return IBasePromise, so chaining from them loses access to the typed Then.
        /// </summary>
        IBasePromise Progress(Action<float> listener);
        IBasePromise Fail(Action<Exception> listener);
        IBasePromise Finally(Action listener);
        void ReportFail(Exception ex);
        void ReportProgress(float progress);
        void RemoveAllListeners();
        void RemoveProgressListeners();
        void RemoveFailListeners();
        int ListenerCount();
        /// <summary>
        /// State's type is nested in the BasePromise implementation class.
        /// </summary>
        strange.extensions.promise.impl.BasePromise.PromiseState State { get; }
    }

    public interface IPromise : IBasePromise
    {
        /// <summary>
        /// Then returns the same promise type, so listener calls chain.
        /// </summary>
        IPromise Then(Action action);
        void Dispatch();
        void RemoveListener(Action action);
    }

    public interface IPromise<T> : IBasePromise
    {
        IPromise<T> Then(Action<T> action);
        /// <summary>
        /// Dispatch takes the same types Then listeners expect, so values reach them unchanged.
        /// </summary>
        void Dispatch(T t);
        void RemoveListener(Action<T> action);
    }

    public interface IPromise<T, U> : IBasePromise
    {
        IPromise<T, U> Then(Action<T, U> action);
        void Dispatch(T t, U u);
        void RemoveListener(Action<T, U> action);
    }

    public interface IPromise<T, U, V> : IBasePromise
    {
        IPromise<T, U, V> Then(Action<T, U, V> action);
        void Dispatch(T t, U u, V v);
        void RemoveListener(Action<T, U, V> action);
    }
}
