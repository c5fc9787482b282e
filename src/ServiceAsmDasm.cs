/*
 * Assembles lines by running nasm on a temporary file and decodes one instruction per call with
 * Iced. Bitness maps the instruction kind to a bit width for both directions and rejects kinds
 * beyond MCode. Each Disassemble overload advances the caller's offset past the decoded
 * instruction, so repeated calls walk through a buffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Iced.Intel;
using Intel.DAL.Common.BinaryUtilities;

namespace Intel.DAL.Services.AsmDasm
{
    /// <summary>
    /// Asm Dasm service: nasm assembles, Iced disassembles
    /// </summary>
    public class ServiceAsmDasm : IServiceAsmDasm
    {
        private static readonly HashSet<string> s_pseudoCodes = new HashSet<string>(
            "db dw dd dq dt do dy dz resb resw resd resq rest reso resy resz incbin equ times".Split(' '),
            StringComparer.OrdinalIgnoreCase);

        /// <inheritdoc/>
        public BitData Assemble(EInstrType eInstrType, List<string> mnemonicStrings)
        {
            // Nasm writes its output beside the temp file; finally deletes both, and File.Delete
            // ignores an output that was never created.
            string source = Path.GetTempFileName();
            string output = source + ".bin";
            try
            {
                File.WriteAllLines(source, mnemonicStrings);
                // --before puts a bits directive ahead of the first line, so the width from
                // Bitness applies to the whole source.
                string arguments = $"-f bin --before \"bits {Bitness(eInstrType)}\" -o \"{output}\" \"{source}\"";
                using (Process nasm = Process.Start(new ProcessStartInfo("nasm", arguments) { RedirectStandardError = true, UseShellExecute = false }))
                {
                    // Reading stderr before waiting keeps nasm from blocking on a full pipe.
                    string errors = nasm.StandardError.ReadToEnd();
                    nasm.WaitForExit();
                    if (nasm.ExitCode != 0)
                    {
                        throw new AsmDasmException(errors);
                    }
                }
                return new BitData(File.ReadAllBytes(output));
            }
            catch (Exception ex) when (!(ex is AsmDasmException))
            {
                // AsmDasmException, including the one from Bitness, passes through unchanged;
                // other failures, such as nasm being missing, are wrapped.
                throw new AsmDasmException(ex.Message, ex);
            }
            finally
            {
                File.Delete(source);
                File.Delete(output);
            }
        }

        /// <inheritdoc/>
        public string Disassemble(EInstrType eInstrType, BitData opCodes, ref uint byteOffset)
        {
            // The ip argument is taken before Decode moves byteOffset, so addresses are offsets as
            // if the buffer were loaded at zero.
            return Decode(eInstrType, opCodes, ref byteOffset, byteOffset, out _);
        }

        /// <inheritdoc/>
        public string Disassemble(EInstrType eInstrType, BitData opCodes, ref uint byteOffset, long currentInstructionPointer)
        {
            return Decode(eInstrType, opCodes, ref byteOffset, (ulong)currentInstructionPointer, out _);
        }

        /// <inheritdoc/>
        public string Disassemble(EInstrType eInstrType, BitData opCodes, ref uint byteOffset, out long relativeOffset)
        {
            return Decode(eInstrType, opCodes, ref byteOffset, byteOffset, out relativeOffset);
        }

        /// <inheritdoc/>
        public bool CheckIsPseudoCode(EInstrType eInstrType, string mnemonicString)
        {
            // Called only to reject unsupported kinds; the width is unused.
            Bitness(eInstrType);
            // Checking two tokens lets a leading label count: 'msg: db 1' yields msg, db, 1.
            return mnemonicString.Split(new[] { ' ', '\t', ':' }, StringSplitOptions.RemoveEmptyEntries)
                                 .Take(2).Any(s_pseudoCodes.Contains);
        }

        /// <inheritdoc/>
        public string GetInfoString()
        {
            // Reports Iced's name and version, not nasm's.
            var name = typeof(Decoder).Assembly.GetName();
            return $"{name.Name} {name.Version}";
        }

        private static int Bitness(EInstrType eInstrType)
        {
            if (eInstrType > EInstrType.MCode)
            {
                throw new AsmDasmException($"{eInstrType} instructions are not supported");
            }
            // MCode uses the process's pointer width; otherwise an enum value of 1 gives 16 << 1 =
            // 32.
            return eInstrType == EInstrType.MCode ? IntPtr.Size * 8 : 16 << (int)eInstrType;
        }

        private static string Decode(EInstrType eInstrType, BitData opCodes, ref uint byteOffset, ulong ip, out long relativeOffset)
        {
            Instruction instruction = Decoder.Create(Bitness(eInstrType), opCodes.ToByteArray().Skip((int)byteOffset).ToArray(), ip).Decode();
            if (instruction.IsInvalid)
            {
                // Also raised when the buffer ends mid-instruction; byteOffset stays unchanged.
                throw new AsmDasmException($"No valid instruction at offset {byteOffset}");
            }
            byteOffset += (uint)instruction.Length;
            relativeOffset = 0;
            if (instruction.Op0Kind >= OpKind.NearBranch16 && instruction.Op0Kind <= OpKind.NearBranch64)
            {
                // Shifts of 48, 32 or 0 for Iced's 16-, 32- and 64-bit branch kinds sign-extend
                // the wrapped difference: EB FC at ip 0 gives target 0xFFFE and next IP 2, so
                // 0xFFFC becomes -4.
                int shift = 64 - (8 << (int)instruction.Op0Kind);
                relativeOffset = (long)(instruction.NearBranchTarget - instruction.NextIP) << shift >> shift;
            }
            var output = new StringOutput();
            new IntelFormatter().Format(instruction, output);
            return output.ToString();
        }
    }
}
