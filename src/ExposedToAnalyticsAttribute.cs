/*
 * Marks methods only; overriding methods in subclasses do not inherit the mark, and it carries no
 * data.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Method, Inherited = false)]
public class ExposedToAnalyticsAttribute : System.Attribute
{ }
