/*
 * Member shared by the kinds of ad content. ModelTests read Showtime from the ad JSON, for example
 * 10 for an HTML item.
 */
namespace GarmeTo.Model.DataTransferObjects.Responses.Advertisements
{
    public interface IAdvertisment
    {
        int Showtime { get; set; }
    }
}
