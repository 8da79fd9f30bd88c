namespace CommonUtils
{
	/// <summary>
	/// Asks the listeners of an OIC3700Data object whether a property may take a new value;
	/// returning false vetoes the change.
	/// </summary>
	public delegate bool CanChangePropertyEventHandler(object sender, string name, object oldValue, object newValue);
}
