using System.ComponentModel;


namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Implicit values 0 to 3, in declaration order; appending keeps stored records readable.
    /// </summary>
    public enum eExpiryType
    {
        [Description("Never")]
        eNeverExpires,

        [Description("Countdown")]
        eCountdownExpires,

        [Description("Date From Activation")]
        eDateFromActivationExpires,

        [Description("Fixed Date")]
        eFixedDateExpires,

        [Description("10yrs Fixed Date")]
        e10yrsFixedDateExpires,

        /// <summary>
        /// The name the security tool reads for a key that never expires.
        /// </summary>
        eTimeUnlimited = eNeverExpires

    }
}
