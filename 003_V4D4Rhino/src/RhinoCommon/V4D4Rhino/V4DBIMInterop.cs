/*
 * Starts and fetches a segmentation on the BIM back end for a given id. The id goes as a query
 * parameter, and the raw response body is returned whatever the status.
 */
using RestSharp;
using System.Threading.Tasks;

namespace V4D4Rhino
{
    /// <summary>
    /// Client of the BIM back end's segmentation.
    /// </summary>
    public class V4DBIMInterop
    {
        private readonly RestClient client;

        public V4DBIMInterop(string bimUrl)
        {
            this.client = new RestClient(bimUrl);
        }

        public async Task<string> StartSegmentationAsync(string id)
        {
            return (await this.client.ExecuteAsync(new RestRequest("api/Segmentation/StartSegmentation", Method.POST).AddQueryParameter("id", id))).Content;
        }

        public async Task<string> GetSegmentationAsync(string id)
        {
            return (await this.client.ExecuteAsync(new RestRequest("api/Segmentation/GetSegmentation", Method.GET).AddQueryParameter("id", id))).Content;
        }
    }
}
