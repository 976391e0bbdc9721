/*
 * Answers one publication request; PublicationRequestManager answers in JSON from a web service
 * description.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public interface IPublicationRequestManager
    {
        Task<PublicationResponse> GetAsync(PublicationRequest request, CancellationToken cancellationToken);
    }
}
