/*
 * Prints the disassembler's name and version, assembles standard input for the kind in the first
 * argument (MCode32 by default), then prints each decoded instruction.
 */
#:project ../src/AsmDasm.csproj
using Intel.DAL.Services.AsmDasm;

var kind = args.Length > 0 ? Enum.Parse<EInstrType>(args[0]) : EInstrType.MCode32;
var service = new ServiceAsmDasm();
Console.WriteLine(service.GetInfoString());
var opCodes = service.Assemble(kind, new List<string>(Console.In.ReadToEnd().Split('\n')));
uint length = (uint)opCodes.ToByteArray().Length;
for (uint offset = 0; offset < length;)
{
    Console.WriteLine(service.Disassemble(kind, opCodes, ref offset));
}
