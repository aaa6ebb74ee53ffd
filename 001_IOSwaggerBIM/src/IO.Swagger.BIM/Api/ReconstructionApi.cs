/*
 * Wraps the BIM back end's reconstruction endpoints as calls that return the decoded JSON answer
 * with its status and headers. Every operation comes in four forms: a void form and an async void
 * form that drop the answer, and two WithHttpInfo forms that return it. All four build the request
 * in PrepareRequest and send it through CallApi or CallApiAsync on a fresh RestClient.
 * ToApiResponse then turns an error status into an exception. The void forms still throw, because
 * that check runs in ToApiResponse before the answer is dropped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IO.Swagger.BIM.Client;
using IO.Swagger.BIM.Model;
using Newtonsoft.Json;
using RestSharp;

namespace IO.Swagger.BIM.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class ReconstructionApi : IReconstructionApi
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReconstructionApi"/> class.
        /// </summary>
        /// <param name="basePath">Base path of the BIM back end</param>
        public ReconstructionApi(String basePath)
        {
            // Each instance gets its own Configuration, so changing BasePath on one client does
            // not move another. ExceptionFactory starts as the shared default, which yields an
            // ApiException for status 0 or any status of 400 and up.
            this.Configuration = new Configuration { BasePath = basePath };
            ExceptionFactory = Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        public String GetBasePath()
        {
            // The base path is read on every call rather than kept, so a BasePath changed after
            // construction takes effect on the next request.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        public Configuration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public ExceptionFactory ExceptionFactory { get; set; }

        /// <inheritdoc />
        public void ApiReconstructionGetStyleListGet()
        {
            ApiReconstructionGetStyleListGetWithHttpInfo();
        }

        /// <inheritdoc />
        public ApiResponse<Object> ApiReconstructionGetStyleListGetWithHttpInfo()
        {
            // The method name only labels the exception message, giving text such as "Error
            // calling ApiReconstructionGetStyleListGet: " followed by the content.
            return CallApi("ApiReconstructionGetStyleListGet", PrepareRequest("/api/Reconstruction/GetStyleList", Method.GET));
        }

        /// <inheritdoc />
        public async Task ApiReconstructionGetStyleListGetAsync()
        {
            await ApiReconstructionGetStyleListGetAsyncWithHttpInfo();
        }

        /// <inheritdoc />
        public async Task<ApiResponse<Object>> ApiReconstructionGetStyleListGetAsyncWithHttpInfo()
        {
            return await CallApiAsync("ApiReconstructionGetStyleListGet", PrepareRequest("/api/Reconstruction/GetStyleList", Method.GET));
        }

        /// <inheritdoc />
        public void ApiReconstructionRenderFramePosGet(string id = null, int? idx = null)
        {
            ApiReconstructionRenderFramePosGetWithHttpInfo(id, idx);
        }

        /// <inheritdoc />
        public ApiResponse<Object> ApiReconstructionRenderFramePosGetWithHttpInfo(string id = null, int? idx = null)
        {
            // For id "m1" and idx 0, PrepareRequest adds the query parameters id=m1 and idx=0 to
            // this resource.
            return CallApi("ApiReconstructionRenderFramePosGet", PrepareRequest("/api/Reconstruction/RenderFramePos", Method.GET, null, id, idx));
        }

        /// <inheritdoc />
        public async Task ApiReconstructionRenderFramePosGetAsync(string id = null, int? idx = null)
        {
            await ApiReconstructionRenderFramePosGetAsyncWithHttpInfo(id, idx);
        }

        /// <inheritdoc />
        public async Task<ApiResponse<Object>> ApiReconstructionRenderFramePosGetAsyncWithHttpInfo(string id = null, int? idx = null)
        {
            return await CallApiAsync("ApiReconstructionRenderFramePosGet", PrepareRequest("/api/Reconstruction/RenderFramePos", Method.GET, null, id, idx));
        }

        /// <inheritdoc />
        public void ApiReconstructionStartStyleTransferGet(StyleRequest body = null)
        {
            ApiReconstructionStartStyleTransferGetWithHttpInfo(body);
        }

        /// <inheritdoc />
        public ApiResponse<Object> ApiReconstructionStartStyleTransferGetWithHttpInfo(StyleRequest body = null)
        {
            // The GET and POST forms of StartStyleTransfer build the same request apart from the
            // method, and both carry the StyleRequest as a JSON body when one is given.
            return CallApi("ApiReconstructionStartStyleTransferGet", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.GET, body));
        }

        /// <inheritdoc />
        public async Task ApiReconstructionStartStyleTransferGetAsync(StyleRequest body = null)
        {
            await ApiReconstructionStartStyleTransferGetAsyncWithHttpInfo(body);
        }

        /// <inheritdoc />
        public async Task<ApiResponse<Object>> ApiReconstructionStartStyleTransferGetAsyncWithHttpInfo(StyleRequest body = null)
        {
            return await CallApiAsync("ApiReconstructionStartStyleTransferGet", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.GET, body));
        }

        /// <inheritdoc />
        public void ApiReconstructionStartStyleTransferPost(StyleRequest body = null)
        {
            ApiReconstructionStartStyleTransferPostWithHttpInfo(body);
        }

        /// <inheritdoc />
        public ApiResponse<Object> ApiReconstructionStartStyleTransferPostWithHttpInfo(StyleRequest body = null)
        {
            return CallApi("ApiReconstructionStartStyleTransferPost", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.POST, body));
        }

        /// <inheritdoc />
        public async Task ApiReconstructionStartStyleTransferPostAsync(StyleRequest body = null)
        {
            await ApiReconstructionStartStyleTransferPostAsyncWithHttpInfo(body);
        }

        /// <inheritdoc />
        public async Task<ApiResponse<Object>> ApiReconstructionStartStyleTransferPostAsyncWithHttpInfo(StyleRequest body = null)
        {
            return await CallApiAsync("ApiReconstructionStartStyleTransferPost", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.POST, body));
        }

        /// <summary>
        /// Builds the request of an operation
        /// </summary>
        private RestRequest PrepareRequest(String path, Method method, StyleRequest body = null, string id = null, int? idx = null)
        {
            var localVarRequest = new RestRequest(path, method);
            localVarRequest.AddHeader("Accept", "application/json");
            // A null id or idx adds no parameter at all, so the server sees it as absent rather
            // than empty.
            if (id != null) localVarRequest.AddQueryParameter("id", id);
            if (idx != null) localVarRequest.AddQueryParameter("idx", idx.ToString());
            // Newtonsoft applies the DataMember names of StyleRequest, so the body uses modelId,
            // styleName and imageFormat. A null body sends no body.
            if (body != null) localVarRequest.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            return localVarRequest;
        }

        /// <summary>
        /// Makes the HTTP request
        /// </summary>
        private ApiResponse<Object> CallApi(String methodName, RestRequest request)
        {
            // The RestClient is built from the current base path for each call, so requests share
            // no client state.
            return ToApiResponse(methodName, new RestClient(GetBasePath()).Execute(request));
        }

        /// <summary>
        /// Makes the asynchronous HTTP request
        /// </summary>
        private async Task<ApiResponse<Object>> CallApiAsync(String methodName, RestRequest request)
        {
            // Works like CallApi, except that the send is awaited and ToApiResponse runs on the
            // continuation.
            return ToApiResponse(methodName, await new RestClient(GetBasePath()).ExecuteAsync(request));
        }

        /// <summary>
        /// Throws what ExceptionFactory makes of the answer, else returns it with its JSON as Data
        /// </summary>
        private ApiResponse<Object> ToApiResponse(String methodName, IRestResponse localVarResponse)
        {
            // RestSharp reports 0 when no HTTP answer arrived. The default factory then builds its
            // ApiException from ErrorMessage instead of Content.
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // With ExceptionFactory set to null, no status counts as an error, so a 404 would come
            // back as an ordinary ApiResponse.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(methodName, localVarResponse);
                if (exception != null) throw exception;
            }

            // The content is parsed without a target type, so Data holds a JObject or JArray for a
            // JSON object or array rather than a model class.
            return new ApiResponse<Object>(localVarStatusCode,
                localVarResponse.Headers.ToDictionary(x => x.Name, x => x.Value.ToString()),
                JsonConvert.DeserializeObject(localVarResponse.Content));
        }
    }
}
