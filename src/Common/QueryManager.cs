using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Answers typed queries: one provider per request type, registered in Awake and removed in
    /// OnDestroy.
    /// </summary>
    public static class QueryManager
    {
        private static readonly Dictionary<Type, Delegate> PROVIDERS = new Dictionary<Type, Delegate>();

        /// <summary>
        /// Registers the provider of the request type, replacing any earlier one.
        /// </summary>
        public static void RegisterProvider<TRequest, TResult>(Func<TRequest, TResult> provider)
        {
            PROVIDERS[typeof(TRequest)] = provider;
        }

        /// <summary>
        /// Removes the provider of the request type.
        /// </summary>
        public static void RemoveProvider<TRequest>()
        {
            PROVIDERS.Remove(typeof(TRequest));
        }

        /// <summary>
        /// Answers the request through the provider of its type; a missing provider asserts.
        /// </summary>
        public static TResult Query<TRequest, TResult>(TRequest request)
        {
            Delegate provider;
            PROVIDERS.TryGetValue(typeof(TRequest), out provider);
            Assertion.AssertNotNull(provider, "Provider for " + typeof(TRequest).Name);
            return ((Func<TRequest, TResult>)provider)(request);
        }
    }
}
