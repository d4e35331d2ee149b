// Stand-in for the UnityToolbag editor attributes: they only change how the inspector draws a field.
using UnityEngine;

namespace UnityToolbag
{
	public class ReorderableAttribute : PropertyAttribute
	{
	}

	public class ReadOnlyAttribute : PropertyAttribute
	{
	}
}
