namespace FendaVia.Em2s.ServiceModel
{
    /// <summary>
    /// Creates what the application puts into its web host for one web service.
    /// </summary>
    public interface IWebServiceFactory
    {
        object Create(IApplication application);
    }
}
