using System;

namespace IO.Swagger.BIM.Client
{
    /// <summary>
    /// Represents configuration aspects required to interact with the API endpoints.
    /// </summary>
    public interface IApiAccessor
    {
        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        Configuration Configuration { get; set; }

        /// <summary>
        /// Gets the base path
        /// </summary>
        /// <value>Base path</value>
        String GetBasePath();

        /// <summary>
        /// Gets or sets the factory for generating the exceptions.
        /// </summary>
        /// <value>A function for generating the exceptions.</value>
        ExceptionFactory ExceptionFactory { get; set; }
    }
}
