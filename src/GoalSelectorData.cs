/*
 * Serializable record for one goal option: its id, the GOAP condition name and value that become
 * the agent's goal when the option wins, and the consideration classes that score it. GoalSelector
 * reads these records in its Awake to build utility-brain options. The comment fields serve editor
 * display only and are not read by GoalSelector.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class GoalSelectorData
    {
        [SerializeField] string id;
        [SerializeField] string conditionName;
        [SerializeField] bool conditionValue;

        /// <summary>
        /// Each entry names a consideration class and its variables; they are added to the option's
        /// set in list order.
        /// </summary>
        [SerializeField] List<ClassData> considerations = new List<ClassData>();

        #region Editor support
        [SerializeField] string comment;
        [SerializeField] bool showComment;
        [SerializeField] bool editComment;
        #endregion

        public string ConditionName 
        { 
            get { return conditionName; } 
            set { conditionName = value; }
        }

        public bool ConditionValue
        {
            get { return conditionValue; }
            set { conditionValue = value; }
        }

        public List<ClassData> Considerations
        {
            get { return considerations; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        #region Editor support
        public string Comment 
        { 
            get{ return comment; }
            set { comment = value; }
        }

        public bool ShowComment 
        { 
            get { return showComment; }
            set { showComment = value; }
        }

        public bool EditComment
        {
            get { return editComment; }
            set { editComment = value; }
        }
        #endregion
    }
}
