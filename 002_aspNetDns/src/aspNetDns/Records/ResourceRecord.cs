using System;

namespace aspNetDns.Records
{
    /// <summary>
    /// A basic resource record.  This class is not really designed for 
    /// outside use but rather as a basis for custom record handling classes.
    /// </summary>
    [Serializable]
    [CLSCompliant(true)]
    public class ResourceRecord
    {

        // fields
        private string answerString;
        private byte[] data;
        private string name;
        private DnsQueryType queryType;
        private ResponseClassType responseClass;
        private int ttl;

        /// <summary>
        /// The answer returned in the RDATA section as a formated string.
        /// </summary>
        public string AnswerString
        {
            get
            {
                return answerString;
            }
            set
            {
                answerString = value;
            }
        }
        /// <summary>
        /// The answer returned in the RDATA section as a byte array.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
        /// <summary>
        /// The domain/host name that was queried
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Type of query.  Class that deriveds from resource 
        /// record from example like <see cref="AAAARecord"/> 
        /// will be of the proper record type but these contain 
        /// an instance of ResourceRecord so you may have to check 
        /// this property to check the type.
        /// </summary>
        public DnsQueryType QueryType
        {
            get
            {
                return queryType;
            }
            set
            {
                queryType = value;
            }
        }
        /// <summary>
        /// The response class type of the resource record.
        /// </summary>
        public ResponseClassType ResponseClass
        {
            get
            {
                return responseClass;
            }
            set
            {
                responseClass = value;
            }
        }
        /// <summary>
        /// The time to live that was propagated in the RDATA area 
        /// of the response.
        /// </summary>
        public int TTL
        {
            get
            {
                return ttl;
            }
            set
            {
                ttl = value;
            }
        }


        /// <summary>
        /// Resource record constructor
        /// </summary>
        /// <param name="name">The domain/host name that was queried.</param>
        /// <param name="data">The answer returned in the RDATA section as a byte array</param>
        /// <param name="answerString">The answer returned in the RDATA section as a formated string</param>
        /// <param name="TTL">The time to live that was propagated in the RDATA area of the response.</param>
        /// <param name="responseClass">The response class type of the resource record.</param>
        /// <param name="queryType">The response query type of the resource record.</param>
        public ResourceRecord(string name,
                              byte[] data,
                              string answerString,
                              int TTL,
                              ResponseClassType responseClass,
                              DnsQueryType queryType)
        {
            this.name = name;
            this.data = data;
            this.answerString = answerString;
            ttl = TTL;
            this.responseClass = responseClass;
            this.queryType = queryType;
        }


        /// <summary>
        /// Compares two <b>RecordResource</b> objects for similarity.
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>True or false.</returns>
        public override bool Equals(object obj)
        {
            ResourceRecord rr = obj as ResourceRecord;
            if (rr == null)
            {
                return false;
            }
            // ObjectEquality.AreEqual is used for each field in place of direct ==. Data is a byte
            // array, so what counts as equal depends on that helper.
            return ObjectEquality.AreEqual(name, rr.Name) && ObjectEquality.AreEqual(data, rr.Data)
                && ObjectEquality.AreEqual(answerString, rr.AnswerString) && ObjectEquality.AreEqual(ttl, rr.TTL)
                && ObjectEquality.AreEqual(responseClass, rr.ResponseClass) && ObjectEquality.AreEqual(queryType, rr.QueryType);
        }


        /// <summary>
        /// Returns a hash code for RecordResource
        /// </summary>
        /// <returns>A hash code of type int</returns>
        public override int GetHashCode()
        {
            // Throws NullReferenceException if name, data or answerString is null.
            // data.GetHashCode is reference-based, so two records with equal byte contents may
            // hash differently.
            return name.GetHashCode() ^ data.GetHashCode()
                ^ answerString.GetHashCode() ^ ttl.GetHashCode()
                ^ responseClass.GetHashCode() ^ queryType.GetHashCode();
        }

    }
}
