/*
 * Holds an error flag paired with a result string as one value, with field-by-field equality, a
 * matching hash code and deconstruction so a caller can write var (err, json) = value.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MideVio
{
    public struct NewStruct
    {
        public bool hasError;
        public string jsonResult;

        public NewStruct(bool hasError, string jsonResult)
        {
            this.hasError = hasError;
            this.jsonResult = jsonResult;
        }

        public override bool Equals(object obj)
        {
            // Two values are equal only when both flags match and both strings hold the same
            // characters; two null results also count as equal.
            return obj is NewStruct other &&
                   hasError == other.hasError &&
                   jsonResult == other.jsonResult;
        }

        public override int GetHashCode()
        {
            var hashCode = -1980072083;
            hashCode = hashCode * -1521134295 + hasError.GetHashCode();
            // The default comparer gives null jsonResult a hash instead of throwing, which keeps
            // GetHashCode consistent with Equals.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(jsonResult);
            return hashCode;
        }

        public void Deconstruct(out bool hasError, out string jsonResult)
        {
            hasError = this.hasError;
            jsonResult = this.jsonResult;
        }
    }
}
