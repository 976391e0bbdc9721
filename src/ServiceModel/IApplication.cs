namespace FendaVia.Em2s.ServiceModel
{
    /// <summary>
    /// The application that hosts a web service; its services are looked up by type.
    /// </summary>
    public interface IApplication
    {
        T GetService<T>();
    }
}
