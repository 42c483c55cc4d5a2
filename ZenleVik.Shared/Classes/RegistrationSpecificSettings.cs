/*
 * Registration settings read from a Base64 string holding a protobuf-net message. The ProtoMember
 * numbers are the wire tags, so changing one stops older strings from mapping to that property.
 * GetFromString decodes the text to bytes and deserializes them.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ProtoBuf;

namespace ZenleVik.Shared.Classes
{
    [ProtoContract]
    public class RegistrationSpecificSettings
    {

        [ProtoMember(1)]
        public string Key
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public string Filename
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public int SU1
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public int SU2
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public int SL1
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public int SL2
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public string Prefix
        {
            get;
            set;
        }

        [ProtoMember(8)]
        public string RegistrationDirectory
        {
            get;
            set;
        }

        public static RegistrationSpecificSettings GetFromString(string value)
        {
            // Null, empty or whitespace input is rejected before decoding.
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentNullException("value");

            RegistrationSpecificSettings result = null;

            // Text that is not valid Base64 throws a FormatException here.
            var bytes = Convert.FromBase64String(value);

            using (MemoryStream ms = new MemoryStream(bytes))
            {
                // The stream lives only for the deserialize call; the returned object does not
                // hold onto it.
                result = Serializer.Deserialize<RegistrationSpecificSettings>(ms);
            }

            return result;
        }

    }
}
