using System.Collections.Generic;

namespace Common.Query
{
    /// <summary>
    /// Answers named queries synchronously through the resolver registered under each name.
    /// Resolvers register in Awake and are removed in OnDestroy.
    /// </summary>
    public static class QuerySystem
    {
        /// <summary>
        /// Computes the answer to a query from its request.
        /// </summary>
        public delegate object QueryResolver(IQueryRequest request);

        private static readonly Dictionary<string, QueryResolver> RESOLVERS = new Dictionary<string, QueryResolver>();
        private static readonly QueryRequest EMPTY_REQUEST = new QueryRequest(null);

        /// <summary>
        /// Registers the resolver under the name, replacing any earlier one.
        /// </summary>
        public static void RegisterResolver(string name, QueryResolver resolver)
        {
            RESOLVERS[name] = resolver;
        }

        /// <summary>
        /// Removes the resolver under the name.
        /// </summary>
        public static void RemoveResolver(string name)
        {
            RESOLVERS.Remove(name);
        }

        /// <summary>
        /// Answers the query without parameters.
        /// </summary>
        public static T Query<T>(string name)
        {
            return Resolve<T>(name, EMPTY_REQUEST);
        }

        /// <summary>
        /// Starts a query with parameters; add them to the request, then call Complete. Each
        /// call gives a new request, so a resolver may start queries of its own.
        /// </summary>
        public static IQueryRequest Start(string name)
        {
            return new QueryRequest(name);
        }

        /// <summary>
        /// Answers a query started with Start.
        /// </summary>
        public static T Complete<T>(IQueryRequest request)
        {
            return Resolve<T>(((QueryRequest)request).Name, request);
        }

        private static T Resolve<T>(string name, IQueryRequest request)
        {
            QueryResolver resolver;
            RESOLVERS.TryGetValue(name, out resolver);
            Assertion.AssertNotNull(resolver, "Resolver for query " + name);
            return (T)resolver(request);
        }

        /// <summary>
        /// The request of one query: its name and parameters.
        /// </summary>
        private class QueryRequest : IQueryRequest
        {
            private readonly string name;
            private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

            public QueryRequest(string name)
            {
                this.name = name;
            }

            public string Name
            {
                get { return name; }
            }

            public void AddParameter(string key, object value)
            {
                parameters[key] = value;
            }

            public object GetParameter(string key)
            {
                object value;
                return parameters.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
