/*
 * Tests drive the generated reconstruction client against a live service at the address in
 * V4D_BIM_URL, or port 5000 on localhost if that variable is unset. Most calls use the
 * WithHttpInfo forms so the status code and raw data can be checked. Their Data is cast to JArray
 * or JObject, so the assertions read the JSON the service echoes back. The last test uses the
 * plain forms and checks the ErrorCode and ErrorContent of the ApiException each one throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IO.Swagger.BIM.Api;
using IO.Swagger.BIM.Client;
using IO.Swagger.BIM.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class ReconstructionApiTests
    {
        public static readonly string BimUrl = Environment.GetEnvironmentVariable("V4D_BIM_URL") ?? "http://localhost:5000/";

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own client, all
        /// pointed at the same BimUrl.
        /// </summary>
        private readonly ReconstructionApi api = new ReconstructionApi(BimUrl);

        [Fact]
        public void StyleListReachesTheCaller()
        {
            var response = this.api.ApiReconstructionGetStyleListGetWithHttpInfo();
            Assert.Equal(200, response.StatusCode);
            // The list comes back as untyped JSON, so it is cast to JArray and read as strings
            // before looking for a known style.
            Assert.Contains("Gothic", ((JArray)response.Data).Values<string>());
        }

        [Fact]
        public void FrameRenderIsRecordedForModelAndCamera()
        {
            var frame = (JObject)this.api.ApiReconstructionRenderFramePosGetWithHttpInfo("m1", 3).Data;
            Assert.Equal("m1", (string)frame["modelId"]);
            Assert.Equal(3, (int)frame["idx"]);
        }

        [Fact]
        public void StyleTransferSendsTheRequest()
        {
            // NUMBER_2 is expected to come back serialized as the string "2" in the imageFormat
            // field.
            var body = new StyleRequest("m1", "Baroque", ImageFormat.NUMBER_2);
            var transfer = (JObject)this.api.ApiReconstructionStartStyleTransferPostWithHttpInfo(body).Data;
            Assert.Equal("Baroque", (string)transfer["styleName"]);
            Assert.Equal("2", (string)transfer["imageFormat"]);
        }

        [Fact]
        public void TestStyleTransferTakesTheFirstStyle()
        {
            // The GET form sends no request body, so the service picks the style; the test expects
            // Baroque.
            var transfer = (JObject)this.api.ApiReconstructionStartStyleTransferGetWithHttpInfo().Data;
            Assert.Equal("Baroque", (string)transfer["styleName"]);
        }

        [Fact]
        public async Task AsyncPathAnswers()
        {
            var response = await this.api.ApiReconstructionRenderFramePosGetAsyncWithHttpInfo("m1", 1);
            Assert.Equal(200, response.StatusCode);
            // No assertion follows; the test still fails if this awaited call throws.
            await this.api.ApiReconstructionStartStyleTransferPostAsync(new StyleRequest("m1", "Modern"));
        }

        [Fact]
        public async Task RefusedOrUnansweredRequestsThrow()
        {
            // Cubist is expected to be refused with status 400, and the error body must mention an
            // unknown style.
            var refused = Assert.Throws<ApiException>(() => this.api.ApiReconstructionStartStyleTransferPost(new StyleRequest("m1", "Cubist")));
            Assert.Equal(400, refused.ErrorCode);
            Assert.Contains("unknown style", (string)refused.ErrorContent);
            var missingId = await Assert.ThrowsAsync<ApiException>(() => this.api.ApiReconstructionRenderFramePosGetAsync(null, 1));
            Assert.Equal(400, missingId.ErrorCode);
            // Port 9 on localhost stands for an address where nothing answers; a request that gets
            // no HTTP response carries error code 0.
            var unanswered = Assert.Throws<ApiException>(() => new ReconstructionApi("http://localhost:9/").ApiReconstructionGetStyleListGet());
            Assert.Equal(0, unanswered.ErrorCode);
        }
    }
}
