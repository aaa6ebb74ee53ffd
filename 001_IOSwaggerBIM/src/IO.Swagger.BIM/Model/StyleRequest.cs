using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace IO.Swagger.BIM.Model
{
    /// <summary>
    /// Parameters for the network
    /// </summary>
    [DataContract]
    public partial class StyleRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StyleRequest" /> class.
        /// </summary>
        /// <param name="modelId">Model id to transfer the style to.</param>
        /// <param name="styleName">Name of the style.</param>
        /// <param name="imageFormat">Image format.</param>
        public StyleRequest(string modelId = default(string), string styleName = default(string), ImageFormat? imageFormat = default(ImageFormat?))
        {
            this.ModelId = modelId;
            this.StyleName = styleName;
            this.ImageFormat = imageFormat;
        }

        /// <summary>
        /// Model id to transfer the style to
        /// </summary>
        [DataMember(Name="modelId", EmitDefaultValue=false)]
        public string ModelId { get; set; }

        /// <summary>
        /// Name of the style
        /// </summary>
        [DataMember(Name="styleName", EmitDefaultValue=false)]
        public string StyleName { get; set; }

        /// <summary>
        /// Gets or Sets ImageFormat
        /// </summary>
        [DataMember(Name="imageFormat", EmitDefaultValue=false)]
        public ImageFormat? ImageFormat { get; set; }
    }
}
