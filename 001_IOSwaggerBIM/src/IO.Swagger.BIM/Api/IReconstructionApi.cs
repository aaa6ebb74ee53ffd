using System;
using System.Linq;
using System.Threading.Tasks;

using IO.Swagger.BIM.Client;
using IO.Swagger.BIM.Model;

namespace IO.Swagger.BIM.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IReconstructionApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// InterruptStyleTransfer
        /// </summary>
        /// <remarks>
        /// Interrupt style trasfer application
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns></returns>
        void ApiReconstructionGetStyleListGet();

        /// <summary>
        /// InterruptStyleTransfer
        /// </summary>
        /// <remarks>
        /// Interrupt style trasfer application
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiReconstructionGetStyleListGetWithHttpInfo();
        /// <summary>
        /// Start frame render
        /// </summary>
        /// <remarks>
        /// Start frame render from reconstruction
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns></returns>
        void ApiReconstructionRenderFramePosGet(string id = null, int? idx = null);

        /// <summary>
        /// Start frame render
        /// </summary>
        /// <remarks>
        /// Start frame render from reconstruction
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiReconstructionRenderFramePosGetWithHttpInfo(string id = null, int? idx = null);
        /// <summary>
        /// TestStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns></returns>
        void ApiReconstructionStartStyleTransferGet(StyleRequest body = null);

        /// <summary>
        /// TestStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiReconstructionStartStyleTransferGetWithHttpInfo(StyleRequest body = null);
        /// <summary>
        /// StartStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns></returns>
        void ApiReconstructionStartStyleTransferPost(StyleRequest body = null);

        /// <summary>
        /// StartStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiReconstructionStartStyleTransferPostWithHttpInfo(StyleRequest body = null);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// InterruptStyleTransfer
        /// </summary>
        /// <remarks>
        /// Interrupt style trasfer application
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiReconstructionGetStyleListGetAsync();

        /// <summary>
        /// InterruptStyleTransfer
        /// </summary>
        /// <remarks>
        /// Interrupt style trasfer application
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionGetStyleListGetAsyncWithHttpInfo();
        /// <summary>
        /// Start frame render
        /// </summary>
        /// <remarks>
        /// Start frame render from reconstruction
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiReconstructionRenderFramePosGetAsync(string id = null, int? idx = null);

        /// <summary>
        /// Start frame render
        /// </summary>
        /// <remarks>
        /// Start frame render from reconstruction
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">model id for generating the image (optional)</param>
        /// <param name="idx">Position of camera in d&#x3D;database (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionRenderFramePosGetAsyncWithHttpInfo(string id = null, int? idx = null);
        /// <summary>
        /// TestStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiReconstructionStartStyleTransferGetAsync(StyleRequest body = null);

        /// <summary>
        /// TestStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionStartStyleTransferGetAsyncWithHttpInfo(StyleRequest body = null);
        /// <summary>
        /// StartStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiReconstructionStartStyleTransferPostAsync(StyleRequest body = null);

        /// <summary>
        /// StartStyleTransfer
        /// </summary>
        /// <remarks>
        /// Start the application and transfer style to the Pytorch backend
        /// </remarks>
        /// <exception cref="IO.Swagger.BIM.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body">Parameters for the network. (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiReconstructionStartStyleTransferPostAsyncWithHttpInfo(StyleRequest body = null);
        #endregion Asynchronous Operations
    }
}
