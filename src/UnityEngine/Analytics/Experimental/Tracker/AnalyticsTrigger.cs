/*
 * Serializable holders for trigger data: a list of trigger rules, plus a target GameObject with a
 * method path. TriggerMethod is an empty type. None of these types contains logic.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    [System.Serializable]
    public class TriggerListContainer
    {
        [SerializeField]
        private List<TriggerRule> m_Rules = new List<TriggerRule>();

        /// <summary>
        /// The rule list is reachable only from within the same assembly.
        /// </summary>
        internal List<TriggerRule> rules { get { return m_Rules; } set { m_Rules = value; } }
    }

    [System.Serializable]
    public class TrackableTrigger
    {
        [SerializeField]
        private GameObject m_Target;

        [SerializeField]
        private string m_MethodPath;
    }

    public class TriggerMethod
    { }
}
