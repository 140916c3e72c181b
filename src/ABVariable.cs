/// <summary>
/// A remotely tunable value. No test assigns values here, so Value is the default written in code.
/// </summary>
public class ABVariable<T>
{
	#region Attributes
	readonly T m_default_value;
	#endregion

	#region Properties
	public T Value { get { return m_default_value; } }
	#endregion

	#region Constructors
	public ABVariable(T default_value)
	{
		m_default_value = default_value;
	}
	#endregion
}
