/*
 * Resolver that forwards to a supplied delegate and answers false when none was given; the base
 * class caches the result like any other resolver.
 */
namespace GoapBrain {

    class DelegateConditionResolver : ConditionResolver {
        
        public delegate bool ResolverDelegate(GoapAgent agent);

        private readonly ResolverDelegate resolverAction;

        public DelegateConditionResolver(ResolverDelegate resolverAction) {
            this.resolverAction = resolverAction;
        }

        protected override bool Resolve(GoapAgent agent) {
            if (resolverAction == null) {
                return false;
            }
            return resolverAction(agent);
        }
    }
}
