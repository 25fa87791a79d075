using System.Collections.Generic;
using Common;
using GoapBrain;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An agent with a small domain: Fetch makes HasBook true, Read needs HasBook and makes Learned
    /// true. Cram would make Learned true more cheaply from HasBook, but also needs a condition
    /// nothing can make.
    /// </summary>
    public class GoapTests
    {
        /// <summary>
        /// Every condition the resolvers report comes from here; the constructor sets all three
        /// keys false, and a Step sets its effect key true only when it succeeds.
        /// </summary>
        private readonly Dictionary<string, bool> world = new Dictionary<string, bool>();
        /// <summary>
        /// Holds, in order, each Step's name when it starts, "name done" on success and "name
        /// failed" on failure, so one assertion checks both which actions ran and their order.
        /// </summary>
        private readonly List<string> log = new List<string>();
        private readonly GoapDomain domain;
        private readonly GoapAgent agent;
        /// <summary>
        /// Kept as a field so a test can make Read's step fail before a goal is added.
        /// </summary>
        private readonly Step read;
        private int successes;
        private int failures;

        public GoapTests()
        {
            EngineStandIn.Reset();
            GameObject gameObject = new GameObject("Student");
            domain = gameObject.AddComponent<GoapDomain>();
            agent = gameObject.AddComponent<GoapAgent>();

            GoapAction fetch = new GoapAction("Fetch");
            fetch.AddEffect("HasBook", true);
            fetch.AddAtomAction(new Step(this, "fetch", "HasBook"));
            domain.AddAction(fetch);

            GoapAction readAction = new GoapAction("Read");
            readAction.AddPrecondition("HasBook", true);
            readAction.AddEffect("Learned", true);
            read = new Step(this, "read", "Learned");
            readAction.AddAtomAction(read);
            domain.AddAction(readAction);

            GoapAction cram = new GoapAction("Cram");
            // NightBefore has no action that makes it in this base domain, so a plan through Cram
            // can't be completed unless a test adds one.
            cram.Cost = 0.5f;
            cram.AddPrecondition("HasBook", true);
            cram.AddPrecondition("NightBefore", true);
            cram.AddEffect("Learned", true);
            cram.AddAtomAction(new Step(this, "cram", "Learned"));
            domain.AddAction(cram);

            // Each condition gets its own resolver over the same dictionary, so a value a Step
            // writes is seen on the next resolve.
            foreach (string name in new[] { "HasBook", "Learned", "NightBefore" })
            {
                world[name] = false;
                domain.AddConditionResolver(name, new WorldResolver(world, name));
            }

            // The callbacks only count, which is why tests check successes > 0 rather than an
            // exact number.
            agent.SetActionOnSuccess(() => successes++);
            agent.SetActionOnFail(() => failures++);
        }

        [Fact]
        public void PlansTheChainAndRunsItInOrder()
        {
            agent.AddGoal("Learned", true);
            EngineStandIn.RunFrames(20, 0.1f);

            Assert.Equal(new[] { "fetch", "fetch done", "read", "read done" }, log);
            Assert.True(successes > 0);
            Assert.Equal(0, failures);
            Assert.Null(agent.CurrentAction);
        }

        [Fact]
        public void ReplansAfterAFailure()
        {
            // One forced failure: read's first Update returns FAILED and drops the count to 0, so
            // the replanned Read succeeds on its next run.
            read.FailuresLeft = 1;
            agent.AddGoal("Learned", true);
            EngineStandIn.RunFrames(30, 0.1f);

            // Only the failed action runs again, since HasBook already holds.
            Assert.Equal(new[] { "fetch", "fetch done", "read", "read failed", "read", "read done" }, log);
            Assert.Equal(1, failures);
            Assert.True(successes > 0);
        }

        [Fact]
        public void PlansPreconditionsOffTheChainBeforeTheirAction()
        {
            // Now Cram is cheapest: its chain runs through NightBefore, and HasBook is planned
            // on its own before Cram.
            GoapAction stayUp = new GoapAction("StayUp");
            // StayUp gives NightBefore a maker, which makes Cram's chain completable; the expected
            // log then runs StayUp, Fetch for HasBook, and Cram last.
            stayUp.Cost = 0.1f;
            stayUp.AddEffect("NightBefore", true);
            stayUp.AddAtomAction(new Step(this, "stay up", "NightBefore"));
            domain.AddAction(stayUp);
            agent.AddGoal("Learned", true);
            EngineStandIn.RunFrames(30, 0.1f);

            Assert.Equal(new[] { "stay up", "stay up done", "fetch", "fetch done", "cram", "cram done" }, log);
        }

        [Fact]
        public void UnreachableGoalFailsWithoutRunningAnything()
        {
            // No action has Flying as an effect and no resolver is registered for it.
            agent.AddGoal("Flying", true);
            EngineStandIn.RunFrames(10, 0.1f);

            Assert.Empty(log);
            Assert.True(failures > 0);
            Assert.Equal(0, successes);
        }

        [Fact]
        public void StopAbandonsTheRunningAction()
        {
            agent.AddGoal("Learned", true);
            // Stops at the first log entry, fetch's Start, so the agent is stopped while Fetch is
            // still running; at most 20 frames are tried.
            for (int i = 0; i < 20 && log.Count == 0; ++i)
            {
                EngineStandIn.Frame(0.1f);
            }
            Assert.Equal("Fetch", agent.CurrentAction.Name);
            agent.Stop();
            EngineStandIn.RunFrames(10, 0.1f);

            Assert.Equal(new[] { "fetch", "fetch failed" }, log);
            // Stopping ended Fetch through OnFail before any Update succeeded, so HasBook was
            // never written.
            Assert.False(world["HasBook"]);
        }

        [Fact]
        public void BuildsTheDomainFromItsData()
        {
            GameObject gameObject = new GameObject("Teacher");
            GoapDomain domain = gameObject.AddComponent<GoapDomain>();
            GoapAgent dataAgent = gameObject.AddComponent<GoapAgent>();

            ConditionResolverData resolver = new ConditionResolverData();
            resolver.ConditionName = "Rested";
            resolver.ResolverClass = new ClassData("GoapBrain.ProbabilityResolver", new NamedFloat { Name = "probability", Value = -1 });
            domain.Data.ConditionResolvers.Add(resolver);

            GoapActionData nap = new GoapActionData { Name = "Nap" };
            nap.Effects.Add(new Condition("Rested", true));
            // With min and max both 2, any draw in the range is 2, so the shared result variable
            // must end at exactly 2.
            nap.AtomActions.Add(new ClassData("GoapBrain.RandomRangeFloat",
                new NamedFloat { Name = "min", Value = 2 }, new NamedFloat { Name = "max", Value = 2 }));
            domain.Data.Actions.Add(nap);

            // The atom action's output is the domain's shared variable of the same name.
            NamedFloat result = new NamedFloat { Name = "result" };
            domain.Data.Variables.Add(result);

            int naps = 0;
            dataAgent.SetActionOnSuccess(() => naps++);
            dataAgent.AddGoal("Rested", true);
            EngineStandIn.RunFrames(10, 0.1f);

            Assert.Equal(2f, result.Value);
            Assert.True(naps > 0);
        }

        /// <summary>
        /// Runs over two frames, then makes its condition true unless it is told to fail.
        /// </summary>
        private class Step : GoapAtomAction
        {
            private readonly GoapTests test;
            private readonly string name;
            private readonly string effect;

            public Step(GoapTests test, string name, string effect)
            {
                this.test = test;
                this.name = name;
                this.effect = effect;
            }

            public int FailuresLeft { get; set; }

            /// <summary>
            /// Start only records the name and reports RUNNING, leaving the outcome to Update.
            /// </summary>
            public override GoapResult Start(GoapAgent agent)
            {
                test.log.Add(name);
                return GoapResult.RUNNING;
            }

            public override GoapResult Update(GoapAgent agent)
            {
                // Each failing Update uses up one of FailuresLeft and leaves the world unchanged;
                // at zero the step succeeds.
                if (FailuresLeft > 0)
                {
                    --FailuresLeft;
                    return GoapResult.FAILED;
                }
                // The effect is written before SUCCESS is returned, so the resolvers already see
                // it when the agent continues.
                test.world[effect] = true;
                test.log.Add(name + " done");
                return GoapResult.SUCCESS;
            }

            public override void OnFail(GoapAgent agent)
            {
                test.log.Add(name + " failed");
            }
        }

        private class WorldResolver : ConditionResolver
        {
            private readonly Dictionary<string, bool> world;
            private readonly string name;

            public WorldResolver(Dictionary<string, bool> world, string name)
            {
                this.world = world;
                this.name = name;
            }

            /// <summary>
            /// Reads the key given at construction; a name missing from the dictionary throws
            /// KeyNotFoundException, and the constructor adds all three names before any resolve.
            /// </summary>
            protected override bool Resolve(GoapAgent agent)
            {
                return world[name];
            }
        }
    }
}
