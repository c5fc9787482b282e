using System.Collections.Generic;

using Intel.DAL.Common.BinaryUtilities;

namespace Intel.DAL.Services.AsmDasm
{
    /// <summary>
    /// Instruction types
    /// </summary>
    public enum EInstrType
    {
        /// <summary>
        /// 16 bits machine code
        /// </summary>
        MCode16,
        /// <summary>
        /// 32 bits machine code
        /// </summary>
        MCode32,
        /// <summary>
        /// 64 bits machine code
        /// </summary>
        MCode64,
        /// <summary>
        /// Machine code with runtime length detection 16/32/64 bits
        /// </summary>
        MCode,
        /// <summary>
        /// Micro code assembly instructions
        /// </summary>
        UCode,
        /// <summary>
        /// X-Code instruction assembly
        /// </summary>
        XCode
    }

    /// <summary>
    /// Interface to Asm Dasm services.
    /// </summary>
    public interface IServiceAsmDasm
    {
        /// <summary>
        /// Assemble a list of instruction strings to opcodes
        /// </summary>
        /// <param name="eInstrType">kind of instructions</param>
        /// <param name="mnemonicStrings">Mnemonic instruction string</param>
        /// <returns>opcodes</returns>
        BitData Assemble(EInstrType eInstrType, List<string> mnemonicStrings);

        /// <summary>
        /// Get the assembly string of an instruction in the opcodes array
        /// </summary>
        /// <param name="eInstrType">Kind of instructions</param>
        /// <param name="opCodes">Instruction data array</param>
        /// <param name="byteOffset">Offset from buffer start in bytes</param>
        /// <returns>Instruction in mnemonic string</returns>
        string Disassemble(EInstrType eInstrType, BitData opCodes, ref uint byteOffset);
        /// <summary>
        /// Get the assembly string of an instruction in the opcodes array
        /// </summary>
        /// <param name="eInstrType">Kind of instructions</param>
        /// <param name="opCodes">Instruction data array</param>
        /// <param name="byteOffset">Offset from buffer start in bytes</param>
        /// <param name="currentInstructionPointer">Current instruction pointer</param>
        /// <returns>Instruction in mnemonic string</returns>
        string Disassemble(EInstrType eInstrType, BitData opCodes, ref uint byteOffset, long currentInstructionPointer);
        /// <summary>
        /// Get the assembly string of an instruction in the opcodes array
        /// </summary>
        /// <param name="eInstrType">Kind of instructions</param>
        /// <param name="opCodes">Instruction data array</param>
        /// <param name="byteOffset">Offset from buffer start in bytes</param>
        /// <param name="relativeOffset">Relative offset of the returned instruction</param>
        /// <returns>Instruction in mnemonic string</returns>
        string Disassemble(EInstrType eInstrType, BitData opCodes, ref uint byteOffset, out long relativeOffset);

        /// <summary>
        /// Check if the string is a pseudo code instruction.
        /// </summary>
        /// <param name="eInstrType">Kind of instructions</param>
        /// <param name="mnemonicString">Instruction string</param>
        /// <returns>true if pseudo instruction and false if not</returns>
        bool CheckIsPseudoCode(EInstrType eInstrType, string mnemonicString);

        /// <summary>
        /// Get information string regarding the Dasm version being used
        /// </summary>
        /// <returns>Information string</returns>
        string GetInfoString();
    }
}
