using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// What a property bound with BindToDataSource gives for one object: the items it returns for
    /// the parameters of a request.
    /// </summary>
    public interface IDataSource
    {
        Task<IEnumerable> GetDataAsync(IPublicationRequestContext context, CancellationToken cancellationToken = default(CancellationToken));
    }
}
