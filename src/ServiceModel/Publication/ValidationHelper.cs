/*
 * Argument guards over the .NET throw helpers: a null string gives ArgumentNullException, an empty
 * or whitespace one ArgumentException, both naming parameterName.
 */
using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    public static class ValidationHelper
    {
        public static void IsNotNull(object value, string parameterName)
        {
            ArgumentNullException.ThrowIfNull(value, parameterName);
        }

        public static void IsNotNullOrWhiteSpace(string value, string parameterName)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(value, parameterName);
        }
    }
}
