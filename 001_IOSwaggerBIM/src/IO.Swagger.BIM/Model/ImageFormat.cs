using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace IO.Swagger.BIM.Model
{
    /// <summary>
    /// Image format
    /// </summary>
     [JsonConverter(typeof(StringEnumConverter))]
    public enum ImageFormat
    {
         /// <summary>
         /// Enum NUMBER_0 for "0"
         /// </summary>
         [EnumMember(Value = "0")]
         NUMBER_0 = 1,

         /// <summary>
         /// Enum NUMBER_1 for "1"
         /// </summary>
         [EnumMember(Value = "1")]
         NUMBER_1 = 2,

         /// <summary>
         /// Enum NUMBER_2 for "2"
         /// </summary>
         [EnumMember(Value = "2")]
         NUMBER_2 = 3,

         /// <summary>
         /// Enum NUMBER_3 for "3"
         /// </summary>
         [EnumMember(Value = "3")]
         NUMBER_3 = 4

    }
}
