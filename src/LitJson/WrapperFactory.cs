namespace LitJson
{
    /// <summary>
    /// Used to create wrapper instances of type <see cref="IJsonWrapper" />.
    /// These are used when mapping an instance to a <see cref="JsonData" />.
    /// </summary>
    /// <returns>An instance of some type of <see cref="IJsonWrapper" />.</returns>
    public delegate IJsonWrapper WrapperFactory();
}
