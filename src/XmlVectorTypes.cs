/*
 * XML-serializable holders for the components of Unity's Vector3, Vector2 and Quaternion. Each has
 * a parameterless constructor for XmlSerializer, a constructor that copies from the Unity value,
 * and a method that converts back.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("XmlVector3")]
public class XmlVector3 {
    
    [XmlElement("x")]
    public float x { get; set; }
    [XmlElement("y")]
    public float y { get; set; }
    [XmlElement("z")]
    public float z { get; set; }
	
	public XmlVector3() {}

	public XmlVector3(Vector3 template) {
		this.x = template.x;
		this.y = template.y;
		this.z = template.z;
	}

	public Vector3 GetVector3 () {
		return new Vector3(x, y, z);
	}
} 


[XmlRoot("XmlVector2")]
public class XmlVector2 {
    [XmlElement("x")]
    public float x { get; set; }
    [XmlElement("y")]
    public float y { get; set; }

	public XmlVector2() {}

	public XmlVector2(Vector2 template) {
		this.x = template.x;
		this.y = template.y;
	}

	/// <summary>
	/// Declared to return Vector3: the Vector2 converts implicitly with z set to 0, and callers
	/// that assign the result to a Vector2 convert it back.
	/// </summary>
	public Vector3 GetVector2 () {
		return new Vector2(x, y);
	}
}


[XmlRoot("XmlQuaternion")]
public class XmlQuaternion {
    [XmlElement("x")]
    public float x { get; set; }
    [XmlElement("y")]
    public float y { get; set; }
    [XmlElement("z")]
    public float z { get; set; }
    [XmlElement("w")]
    public float w { get; set; }

	public XmlQuaternion() {}

	public XmlQuaternion(Quaternion template) {
		this.x = template.x;
		this.y = template.y;
		this.z = template.z;
		this.w = template.w;
	}

	public Quaternion GetQuaternion() {
		// Components are copied as stored, with no normalization.
		return new Quaternion(x, y , z, w);
	}
}
