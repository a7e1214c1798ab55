namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Информация об автономной системе
    /// </summary>
    public class ASInformation
    {
        public static readonly ASInformation Empty = new ASInformation(null, null);

        public ASInformation(uint? number, string name)
        {
            Number = number;
            Name = name;
        }

        public uint? Number { get; private set; }

        public string Name { get; private set; }
    }
}
