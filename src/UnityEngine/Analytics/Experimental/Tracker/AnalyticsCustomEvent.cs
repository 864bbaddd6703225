/*
 * Serializable containers for describing analytics event parameters. Each parameter's value is
 * either a static string or read through reflection from a target object along a dotted member
 * path. AnalyticsEventParam exposes its value through ValueProperty. ValueProperty chooses between
 * its stored string and a TrackableField lookup according to its PropertyType. IsValid reports
 * whether a usable value exists. Shared caps allow at most ten parameters per event and five
 * trigger rules.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    public static class AnalyticsEventTrackerSettings
    {
        // Maximum parameters allowed by Analytics Event API
        public static readonly int paramCountMax = 10;
        public static readonly int triggerRuleCountMax = 5;
    }


    [System.Serializable]
    public class AnalyticsEventParam
    {
        public enum RequirementType
        {
            None = 0,
            Required = 1,
            Optional = 2
        }

        [SerializeField]
        private RequirementType m_RequirementType;

        [SerializeField]
        private string m_GroupID;

        [SerializeField]
        private string m_Name;

        [SerializeField]
        private ValueProperty m_Value;

        /// <summary>
        /// Only the name is kept; requirement type, group and value come from serialized data.
        /// </summary>
        public AnalyticsEventParam(string name = null, params System.Type[] validTypes)
        {
            m_Name = name;
            if (validTypes.Length > 0)
            { }
        }

        public RequirementType requirementType { get { return m_RequirementType; } }

        public string groupID { get { return m_GroupID; } }

        public ValueProperty valueProperty { get { return m_Value; } }

        /// <summary>
        /// The name is trimmed on every read, so stray spaces typed in the inspector are removed
        /// from the reported name.
        /// </summary>
        public string name { get { return m_Name.Trim(); } }

        /// <summary>
        /// Delegates to ValueProperty, so the result may be a static string or a value read live
        /// through reflection.
        /// </summary>
        public object value { get { return m_Value.propertyValue; } }
    }

    public class CustomEventPayload : StandardEventPayload
    { }

    [System.Serializable]
    public class AnalyticsEventParamListContainer
    {
        [SerializeField]
        private List<AnalyticsEventParam> m_Parameters = new List<AnalyticsEventParam>();

        public List<AnalyticsEventParam> parameters { get { return m_Parameters; } set { m_Parameters = value; } }
    }

    [System.Serializable]
    public class TrackableField : TrackableProperty
    {
        [SerializeField]
        private string[] m_ValidTypeNames;

        [SerializeField]
        private string m_Type;

        [SerializeField]
        private string m_EnumType;

        /// <summary>
        /// Each type is stored by its ToString form, for example typeof(int) becomes
        /// "System.Int32"; passing no types leaves the array null.
        /// </summary>
        public TrackableField(params System.Type[] validTypes)
        {
            if (validTypes == null || validTypes.Length == 0)
            {
                return;
            }

            m_ValidTypeNames = new string[validTypes.Length];
            for (var i = 0; i < validTypes.Length; ++i)
            {
                m_ValidTypeNames[i] = validTypes[i].ToString();
            }
        }

        /// <summary>
        /// Walks m_Path one dotted segment at a time from m_Target. For example,
        /// "transform.position.x" reads the transform property, then position, then the field x.
        /// Returns null when there is no target or the path is empty.
        /// </summary>
        public object GetValue()
        {
            if (m_Target == null || string.IsNullOrEmpty(m_Path))
            {
                return null;
            }

            var currentObject = (object)m_Target;
            var properties = m_Path.Split('.');

            foreach (var prop in properties)
            {
                try
                {
                    // For a segment that is a field, GetProperty returns null, so the GetValue
                    // call throws and control falls to the catch.
                    var property = currentObject.GetType().GetProperty(prop);
                    currentObject = property.GetValue(currentObject, null);
                }
                catch
                {
                    // The fallback handles public fields such as Vector3.x.
                    var field = currentObject.GetType().GetField(prop);
                    currentObject = field.GetValue(currentObject);
                }
            }

            return currentObject;
        }
    }

    [System.Serializable]
    public abstract class TrackableProperty
    {
        [SerializeField]
        protected Object m_Target;

        [SerializeField]
        protected string m_Path;
    }

    [System.Serializable]
    public class ValueProperty
    {
        [SerializeField]
        private string m_ValueType;

        [SerializeField]
        private TrackableField m_Target;

        [SerializeField]
        private PropertyType m_PropertyType = PropertyType.Static;

        [SerializeField]
        private string m_Value = string.Empty;

        public enum PropertyType
        {
            Disabled = 0,
            Static = 1,
            Dynamic = 2,
        }

        public string valueType { get { return m_ValueType; } set { m_ValueType = value; } }

        /// <summary>
        /// In Dynamic mode with a target, the reflected value is converted with ToString and
        /// trimmed. Static and Disabled modes both return the stored string, trimmed; a null value
        /// yields null.
        /// </summary>
        public string propertyValue
        {
            get
            {
                if (m_PropertyType == PropertyType.Dynamic && m_Target != null)
                {
                    var val = m_Target.GetValue();
                    return val == null ? null : val.ToString().Trim();
                }
                else
                {
                    return m_Value == null ? null : m_Value.Trim();
                }
            }
        }

        public TrackableField target { get { return m_Target; } }

        public bool IsValid()
        {
            switch (m_PropertyType)
            {
                case PropertyType.Static:
                    // An empty static value still counts as valid when the declared type is not
                    // string. "System.Int32" passes, and so does a name GetType cannot resolve,
                    // because null differs from typeof(string).
                    return (!string.IsNullOrEmpty(m_Value) || System.Type.GetType(m_ValueType) != typeof(string));
                case PropertyType.Dynamic:
                    // Dynamic mode performs the full reflection walk and is valid only if it
                    // yields a non-null value.
                    return m_Target != null && m_Target.GetValue() != null;
                default:
                    return false;
            }
        }
    }
}
