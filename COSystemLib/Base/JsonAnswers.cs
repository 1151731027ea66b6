namespace COSystemLib.Base
{
    /// <summary>The answer { code, id } that pages write as JSON (sibling pages write it as an anonymous object).</summary>
    public sealed class h<TCode, TId>
    {
        public h(TCode code, TId id)
        {
            this.code = code;
            this.id = id;
        }

        public TCode code { get; }
        public TId id { get; }
    }

    /// <summary>The answer { code, message, dev } that pages write as JSON.</summary>
    public sealed class i<TCode, TMessage, TDev>
    {
        public i(TCode code, TMessage message, TDev dev)
        {
            this.code = code;
            this.message = message;
            this.dev = dev;
        }

        public TCode code { get; }
        public TMessage message { get; }
        public TDev dev { get; }
    }

    /// <summary>The answer { code, message } that pages write as JSON.</summary>
    public sealed class j<TCode, TMessage>
    {
        public j(TCode code, TMessage message)
        {
            this.code = code;
            this.message = message;
        }

        public TCode code { get; }
        public TMessage message { get; }
    }
}
