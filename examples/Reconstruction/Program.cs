/*
 * Console example that runs four reconstruction calls against the base path given as the first
 * argument. For each call it prints the status and JSON, or the code and content of the
 * ApiException that the default factory raises.
 */
using System;
using IO.Swagger.BIM.Api;
using IO.Swagger.BIM.Client;
using IO.Swagger.BIM.Model;

namespace Reconstruction
{
    /// <summary>
    /// Calls the BIM back end's reconstruction operations on the base path it is given.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Without arguments, the client uses the built-in default base path.
            var api = new ReconstructionApi(args.Length > 0 ? args[0] : "http://localhost:5000/");
            Print("style list", () => api.ApiReconstructionGetStyleListGetWithHttpInfo());
            Print("frame render", () => api.ApiReconstructionRenderFramePosGetWithHttpInfo("m1", 0));
            Print("style transfer", () => api.ApiReconstructionStartStyleTransferPostWithHttpInfo(new StyleRequest("m1", "Gothic", ImageFormat.NUMBER_0)));
            // This request omits the image format, and what is printed depends on the server's
            // answer.
            Print("refused style transfer", () => api.ApiReconstructionStartStyleTransferPostWithHttpInfo(new StyleRequest("m1", "Cubist")));
        }

        private static void Print(string operation, Func<ApiResponse<Object>> call)
        {
            try
            {
                var response = call();
                Console.WriteLine("{0}: {1} {2}", operation, response.StatusCode, response.Data);
            }
            catch (ApiException e)
            {
                // Only ApiException is caught, so a failure of any other kind ends the program.
                Console.WriteLine("{0}: ApiException {1} {2}", operation, e.ErrorCode, (object)e.ErrorContent);
            }
        }
    }
}
