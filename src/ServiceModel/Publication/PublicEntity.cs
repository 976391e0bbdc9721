/*
 * An entity given by its id and its name.
 */
namespace FendaVia.Em2s.ServiceModel.Publication
{
    public sealed record PublicEntity(string Id, string Name);
}
