// Stand-in for SlimDX DirectSound (not the real library): the result code that device calls return.
namespace SlimDX
{
    public struct Result
    {
        public static readonly Result Ok = new Result(0, "S_OK");

        public Result(int code, string description)
        {
            Code = code;
            Description = description;
        }

        public int Code { get; }
        public string Description { get; }
        public bool IsSuccess => Code >= 0;
        public bool IsFailure => Code < 0;

        public override string ToString() => string.Format("{0} (0x{1:X8})", Description, Code);
    }
}
