using Common;

namespace Game
{
    /// <summary>
    /// Requirement to have a number of global objects.
    /// </summary>
    [Group("Object")]
    public class ObjectCountRequirement : GrantRequirement
    {
        /// <summary>
        /// The object that needs to be counted.
        /// </summary>
        public NamedString objectName
        {
            get;
            set;
        }

        /// <summary>
        /// Number that the object count has to meet.
        /// </summary>
        public NamedInt count
        {
            get;
            set;
        }

        /// <see cref="GrantRequirement.IsMet"/>
        public override bool IsMet()
        {
            // Zero or negative counts are rejected, because they would make the requirement always
            // met.
            Assertion.Assert(count.Value > 0);

            int objectCount = ObjectCountManager.GetObjectCount(objectName.Value);
            return objectCount >= count.Value;
        }

        /// <see cref="GrantRequirement.Description"/>
        public override string Description
        {
            get {
                string place = LocalizationCenter.GetTranslation("Place");
                // Resolves the object's display data each time the description is read.
                TileItemStaticData data = TileUtils.ResolveStaticData(objectName.Value);

                if (count.Value <= 1)
                {
                    return "{0} {1}".FormatWith(place, data.LocalizedName);
                }
                else
                {
                    return "{0} {1} ({2})".FormatWith(place, data.LocalizedName, count.Value);
                }
            }
        }
    }
}
