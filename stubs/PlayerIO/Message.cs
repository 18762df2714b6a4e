/* Stand-in for PlayerIO's Message: a message type and an ordered list of typed values. Only the
   value types the wire format carries are accepted (string, int, uint, long, ulong, float, double,
   bool, byte[]); each getter reads the value at an index as exactly its own type and throws when
   the index or the type does not match, as the real library does. */
using System;
using System.Collections.Generic;
using System.Text;

namespace PlayerIOClient
{
    public sealed class Message
    {
        readonly string type;
        readonly List<object> values = new List<object>();

        public Message(string type, params object[] parameters)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            this.type = type;
            Add(parameters);
        }

        public static Message Create(string type, params object[] parameters)
        {
            return new Message(type, parameters);
        }

        public string Type
        {
            get { return type; }
        }

        public uint Count
        {
            get { return (uint)values.Count; }
        }

        public object this[uint index]
        {
            get { return At(index); }
        }

        public void Add(string value)
        {
            Append(value);
        }

        public void Add(int value)
        {
            Append(value);
        }

        public void Add(uint value)
        {
            Append(value);
        }

        public void Add(long value)
        {
            Append(value);
        }

        public void Add(ulong value)
        {
            Append(value);
        }

        public void Add(float value)
        {
            Append(value);
        }

        public void Add(double value)
        {
            Append(value);
        }

        public void Add(bool value)
        {
            Append(value);
        }

        public void Add(byte[] value)
        {
            Append(value);
        }

        public void Add(params object[] parameters)
        {
            if (parameters == null)
            {
                return;
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                Append(parameters[i]);
            }
        }

        public string GetString(uint index)
        {
            return Get<string>(index);
        }

        public int GetInt(uint index)
        {
            return Get<int>(index);
        }

        public uint GetUInt(uint index)
        {
            return Get<uint>(index);
        }

        public long GetLong(uint index)
        {
            return Get<long>(index);
        }

        public float GetFloat(uint index)
        {
            return Get<float>(index);
        }

        public double GetDouble(uint index)
        {
            return Get<double>(index);
        }

        public bool GetBoolean(uint index)
        {
            return Get<bool>(index);
        }

        public byte[] GetByteArray(uint index)
        {
            return Get<byte[]>(index);
        }

        /* A copy with the same type and values; byte arrays are copied too, so a message that
           has been sent no longer shares state with the sender's instance. */
        internal Message Copy()
        {
            Message copy = new Message(type);
            for (int i = 0; i < values.Count; i++)
            {
                byte[] bytes = values[i] as byte[];
                copy.values.Add(bytes != null ? (byte[])bytes.Clone() : values[i]);
            }
            return copy;
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.Append("msg.Type = ").Append(type).Append(", ").Append(values.Count).Append(" entries");
            for (int i = 0; i < values.Count; i++)
            {
                object value = values[i];
                text.Append("\n  [").Append(i).Append("] ").Append(value == null ? "null" : value.GetType().Name).Append(" = ");
                byte[] bytes = value as byte[];
                text.Append(bytes != null ? bytes.Length + " bytes" : Convert.ToString(value));
            }
            return text.ToString();
        }

        void Append(object value)
        {
            if (value == null)
            {
                throw new ArgumentException("Message values cannot be null");
            }
            if (!(value is string || value is int || value is uint || value is long || value is ulong
                  || value is float || value is double || value is bool || value is byte[]))
            {
                throw new ArgumentException("Message cannot carry a value of type " + value.GetType().FullName);
            }
            values.Add(value);
        }

        object At(uint index)
        {
            if (index >= (uint)values.Count)
            {
                throw new IndexOutOfRangeException("Message of type " + type + " has no entry at index " + index);
            }
            return values[(int)index];
        }

        T Get<T>(uint index)
        {
            object value = At(index);
            if (!(value is T))
            {
                throw new InvalidCastException("Entry " + index + " of message " + type + " is a "
                                               + value.GetType().Name + ", not a " + typeof(T).Name);
            }
            return (T)value;
        }
    }
}
