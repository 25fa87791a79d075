using System.Collections.Generic;
using System.IO;
using Common;
using Common.Math;
using Common.Xml;
using Game;
using GoapBrain;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The AI of each character type as its prefab's inspector holds it: the GoapDomain's data
    /// (shared values, condition resolvers, actions with their atom actions) and the GoalSelector's
    /// goals with their considerations, read from StreamingAssets/BaseGame/AI/&lt;type&gt;.xml.
    /// An action can be cut off by a replan unless its cancellable says false.
    /// A Var is a string unless its type says int, float or bool. A property's Var with
    /// shared="NAME" binds the property to the domain's Var NAME, so one atom action's output is
    /// another's input.
    /// </summary>
    public static class AiData
    {
        /// <summary>
        /// Sets the type's data on the character's GoapDomain and GoalSelector; call it on the
        /// prefab, before any copy of it wakes.
        /// </summary>
        public static void ApplyTo(GameObject character, string characterType)
        {
            SimpleXmlReader reader = new SimpleXmlReader();
            reader.Read(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "BaseGame", "AI", characterType + ".xml")));

            GoapDomainData domain = new GoapDomainData();
            foreach (SimpleXmlNode node in reader.FindFirstNode("Domain").Children)
            {
                if (node.TagName == "Var")
                {
                    domain.Variables.Add(ReadVar(node));
                }
                else if (node.TagName == "Resolver")
                {
                    ConditionResolverData resolver = new ConditionResolverData();
                    resolver.ConditionName = node.GetAttribute("condition");
                    resolver.ResolverClass = ReadClass(node);
                    domain.ConditionResolvers.Add(resolver);
                }
                else
                {
                    domain.Actions.Add(ReadAction(node));
                }
            }

            List<GoalSelectorData> goals = new List<GoalSelectorData>();
            foreach (SimpleXmlNode node in reader.FindFirstNode("GoalSelector").Children)
            {
                GoalSelectorData goal = new GoalSelectorData();
                goal.Id = node.GetAttribute("id");
                goal.ConditionName = node.GetAttribute("condition");
                goal.ConditionValue = node.GetAttributeAsBool("value");
                foreach (SimpleXmlNode consideration in node.Children)
                {
                    goal.Considerations.Add(ReadClass(consideration));
                }
                goals.Add(goal);
            }

            GoapDomain goapDomain = character.GetComponent<GoapDomain>();
            Assertion.AssertNotNull(goapDomain, characterType);
            EngineStandIn.SetField(goapDomain, "data", domain);
            GoalSelector goalSelector = character.GetComponent<GoalSelector>();
            Assertion.AssertNotNull(goalSelector, characterType);
            EngineStandIn.SetField(goalSelector, "dataList", goals);
        }

        private static GoapActionData ReadAction(SimpleXmlNode node)
        {
            GoapActionData action = new GoapActionData();
            action.Name = node.GetAttribute("name");
            if (node.HasAttribute("cost"))
            {
                action.Cost = node.GetAttributeAsFloat("cost");
            }
            if (node.HasAttribute("cancellable"))
            {
                action.Cancellable = node.GetAttributeAsBool("cancellable");
            }
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == "Pre")
                {
                    action.Preconditions.Add(ReadCondition(child));
                }
                else if (child.TagName == "Effect")
                {
                    action.Effects.Add(ReadCondition(child));
                }
                else
                {
                    action.AtomActions.Add(ReadClass(child));
                }
            }
            return action;
        }

        private static Condition ReadCondition(SimpleXmlNode node)
        {
            return new Condition(node.GetAttribute("name"), node.GetAttributeAsBool("value"));
        }

        /// <summary>
        /// A class name with the values of its named properties.
        /// </summary>
        private static ClassData ReadClass(SimpleXmlNode node)
        {
            ClassData data = new ClassData(node.GetAttribute("class"));
            foreach (SimpleXmlNode child in node.Children)
            {
                NamedValue value = ReadVar(child);
                if (child.HasAttribute("shared"))
                {
                    value.Name = child.GetAttribute("shared");
                }
                data.Variables.Add(child.GetAttribute("name"), value);
            }
            return data;
        }

        private static NamedValue ReadVar(SimpleXmlNode node)
        {
            NamedValue value;
            switch (node.GetAttribute("type"))
            {
                case "int":
                    value = new NamedInt { Value = node.GetAttributeAsInt("value") };
                    break;
                case "float":
                    value = new NamedFloat { Value = node.GetAttributeAsFloat("value") };
                    break;
                case "bool":
                    value = new NamedBool { Value = node.GetAttributeAsBool("value") };
                    break;
                case "tile":
                    value = new NamedIntVector2 { Value = new IntVector2(node.GetAttributeAsInt("x"), node.GetAttributeAsInt("y")) };
                    break;
                default:
                    value = new NamedString { Value = node.GetAttribute("value") };
                    break;
            }
            value.Name = node.GetAttribute("name");
            return value;
        }
    }
}
