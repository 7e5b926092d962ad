/// @file AdPlacementID.cs
/// @brief Defines AdPlacementID


using System;

namespace PrinoLix.Ads
{
    /// <summary>
    /// Indicate the AdType of Ad Placement.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AdPlacementIDAttribute : StringSetAttribute
    {
        /// <summary>
        /// Log prefix naming this attribute; the trailing space separates it from the message.
        /// </summary>
        private const string LOG_TAG = "[AdPlacementIDAttribute] ";
    }
}
