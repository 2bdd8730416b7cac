/*
 * Empty marker PropertyAttribute; it carries no data of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {

}
