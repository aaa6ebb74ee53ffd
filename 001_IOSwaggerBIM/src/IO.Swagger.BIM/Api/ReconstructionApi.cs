using System;
using System.Collections.Generic;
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
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReconstructionApi"/> class.
        /// </summary>
        /// <returns></returns>
        public ReconstructionApi(String basePath)
            : this(new Configuration { BasePath = basePath })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReconstructionApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public ReconstructionApi(Configuration configuration = null)
        {
            this.Configuration = configuration ?? new Configuration();
            ExceptionFactory = Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Configuration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public ExceptionFactory ExceptionFactory
        {
            get { return _exceptionFactory; }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// InterruptStyleTransfer Interrupt style trasfer application
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns></returns>
        public void ApiReconstructionGetStyleListGet()
        {
             ApiReconstructionGetStyleListGetWithHttpInfo();
        }

        /// <summary>
        /// InterruptStyleTransfer Interrupt style trasfer application
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ApiReconstructionGetStyleListGetWithHttpInfo()
        {
            return CallApi("ApiReconstructionGetStyleListGet", PrepareRequest("/api/Reconstruction/GetStyleList", Method.GET));
        }

        /// <summary>
        /// InterruptStyleTransfer Interrupt style trasfer application
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ApiReconstructionGetStyleListGetAsync()
        {
             await ApiReconstructionGetStyleListGetAsyncWithHttpInfo();
        }

        /// <summary>
        /// InterruptStyleTransfer Interrupt style trasfer application
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionGetStyleListGetAsyncWithHttpInfo()
        {
            return await CallApiAsync("ApiReconstructionGetStyleListGet", PrepareRequest("/api/Reconstruction/GetStyleList", Method.GET));
        }

        /// <summary>
        /// Start frame render Start frame render from reconstruction
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns></returns>
        public void ApiReconstructionRenderFramePosGet(string id = null, int? idx = null)
        {
             ApiReconstructionRenderFramePosGetWithHttpInfo(id, idx);
        }

        /// <summary>
        /// Start frame render Start frame render from reconstruction
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ApiReconstructionRenderFramePosGetWithHttpInfo(string id = null, int? idx = null)
        {
            return CallApi("ApiReconstructionRenderFramePosGet", PrepareRequest("/api/Reconstruction/RenderFramePos", Method.GET, null, id, idx));
        }

        /// <summary>
        /// Start frame render Start frame render from reconstruction
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ApiReconstructionRenderFramePosGetAsync(string id = null, int? idx = null)
        {
             await ApiReconstructionRenderFramePosGetAsyncWithHttpInfo(id, idx);
        }

        /// <summary>
        /// Start frame render Start frame render from reconstruction
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionRenderFramePosGetAsyncWithHttpInfo(string id = null, int? idx = null)
        {
            return await CallApiAsync("ApiReconstructionRenderFramePosGet", PrepareRequest("/api/Reconstruction/RenderFramePos", Method.GET, null, id, idx));
        }

        /// <summary>
        /// TestStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns></returns>
        public void ApiReconstructionStartStyleTransferGet(StyleRequest body = null)
        {
             ApiReconstructionStartStyleTransferGetWithHttpInfo(body);
        }

        /// <summary>
        /// TestStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ApiReconstructionStartStyleTransferGetWithHttpInfo(StyleRequest body = null)
        {
            return CallApi("ApiReconstructionStartStyleTransferGet", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.GET, body));
        }

        /// <summary>
        /// TestStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ApiReconstructionStartStyleTransferGetAsync(StyleRequest body = null)
        {
             await ApiReconstructionStartStyleTransferGetAsyncWithHttpInfo(body);
        }

        /// <summary>
        /// TestStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionStartStyleTransferGetAsyncWithHttpInfo(StyleRequest body = null)
        {
            return await CallApiAsync("ApiReconstructionStartStyleTransferGet", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.GET, body));
        }

        /// <summary>
        /// StartStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns></returns>
        public void ApiReconstructionStartStyleTransferPost(StyleRequest body = null)
        {
             ApiReconstructionStartStyleTransferPostWithHttpInfo(body);
        }

        /// <summary>
        /// StartStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ApiReconstructionStartStyleTransferPostWithHttpInfo(StyleRequest body = null)
        {
            return CallApi("ApiReconstructionStartStyleTransferPost", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.POST, body));
        }

        /// <summary>
        /// StartStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ApiReconstructionStartStyleTransferPostAsync(StyleRequest body = null)
        {
             await ApiReconstructionStartStyleTransferPostAsyncWithHttpInfo(body);
        }

        /// <summary>
        /// StartStyleTransfer Start the application and transfer style to the Pytorch backend
        /// </summary>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionStartStyleTransferPostAsyncWithHttpInfo(StyleRequest body = null)
        {
            return await CallApiAsync("ApiReconstructionStartStyleTransferPost", PrepareRequest("/api/Reconstruction/StartStyleTransfer", Method.POST, body));
        }

        /// <summary>
        /// Builds the request of an operation
        /// </summary>
        /// <param name="path">Path of the operation</param>
        /// <param name="method">HTTP method</param>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <param name="id">model id (optional)</param>
        /// <param name="idx">Position of camera (optional)</param>
        /// <returns>The request</returns>
        private RestRequest PrepareRequest(String path, Method method, StyleRequest body = null, string id = null, int? idx = null)
        {
            var localVarRequest = new RestRequest(path, method);
            localVarRequest.AddHeader("Accept", "application/json");
            if (id != null) localVarRequest.AddQueryParameter("id", id);
            if (idx != null) localVarRequest.AddQueryParameter("idx", idx.ToString());
            if (body != null) localVarRequest.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            return localVarRequest;
        }

        /// <summary>
        /// Makes the HTTP request
        /// </summary>
        /// <param name="methodName">Name of the operation</param>
        /// <param name="request">The request</param>
        /// <returns>ApiResponse of Object, the answer's JSON</returns>
        private ApiResponse<Object> CallApi(String methodName, RestRequest request)
        {
            return ToApiResponse(methodName, new RestClient(GetBasePath()).Execute(request));
        }

        /// <summary>
        /// Makes the asynchronous HTTP request
        /// </summary>
        /// <param name="methodName">Name of the operation</param>
        /// <param name="request">The request</param>
        /// <returns>Task of ApiResponse of Object, the answer's JSON</returns>
        private async System.Threading.Tasks.Task<ApiResponse<Object>> CallApiAsync(String methodName, RestRequest request)
        {
            return ToApiResponse(methodName, await new RestClient(GetBasePath()).ExecuteAsync(request));
        }

        /// <summary>
        /// Throws what ExceptionFactory makes of the answer, else returns it
        /// </summary>
        /// <param name="methodName">Name of the operation</param>
        /// <param name="localVarResponse">The answer</param>
        /// <returns>ApiResponse of Object, the answer's JSON</returns>
        private ApiResponse<Object> ToApiResponse(String methodName, IRestResponse localVarResponse)
        {
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(methodName, localVarResponse);
                if (exception != null) throw exception;
            }

            return new ApiResponse<Object>(localVarStatusCode,
                localVarResponse.Headers.ToDictionary(x => x.Name, x => x.Value.ToString()),
                JsonConvert.DeserializeObject(localVarResponse.Content));
        }
    }
}
