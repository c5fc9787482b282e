/*
 * Checks round trips through nasm and Iced, nasm line numbers in errors, branch targets from a
 * supplied pointer, relative offsets only for branches, and refusal of truncated bytes and
 * unsupported kinds.
 */
using System.Collections.Generic;
using Intel.DAL.Common.BinaryUtilities;
using Intel.DAL.Services.AsmDasm;
using Xunit;
using static Intel.DAL.Services.AsmDasm.EInstrType;

public class ServiceAsmDasmTests
{
    private readonly ServiceAsmDasm m_service = new ServiceAsmDasm();

    [Fact]
    public void AssembledLinesDisassembleBack()
    {
        BitData opCodes = m_service.Assemble(MCode32, new List<string> { "mov eax, 1", "ret" });
        uint offset = 0;
        // The shared offset moves each call past the previous instruction.
        Assert.Equal("mov eax,1", m_service.Disassemble(MCode32, opCodes, ref offset));
        Assert.Equal("ret", m_service.Disassemble(MCode32, opCodes, ref offset));
    }

    [Fact]
    public void NasmErrorNamesTheLine()
    {
        var ex = Assert.Throws<AsmDasmException>(() => m_service.Assemble(MCode64, new List<string> { "nop", "bogus eax" }));
        // Nasm errors give file:line:, so ':2:' marks the second line.
        Assert.Contains(":2:", ex.Message);
    }

    [Fact]
    public void InstructionPointerGivesTheTarget()
    {
        uint offset = 0;
        var opCodes = new BitData(new byte[] { 0xE8, 0, 0, 0, 0 });
        // The five-byte call with displacement zero at 0x1000 targets 0x1005.
        Assert.Equal("call 00001005h", m_service.Disassemble(MCode32, opCodes, ref offset, 0x1000));
    }

    [Fact]
    public void RelativeOffsetOfBranchOnly()
    {
        // EB FC jumps back four from next IP 2; the nop after it then gives zero.
        var opCodes = new BitData(new byte[] { 0xEB, 0xFC, 0x90 });
        uint offset = 0;
        m_service.Disassemble(MCode16, opCodes, ref offset, out long relativeOffset);
        Assert.Equal(-4, relativeOffset);
        m_service.Disassemble(MCode16, opCodes, ref offset, out relativeOffset);
        Assert.Equal(0, relativeOffset);
    }

    [Fact]
    public void IncompleteInstructionIsRefused()
    {
        // From B8 the mov needs four immediate bytes; only one remains.
        uint offset = 1;
        var opCodes = new BitData(new byte[] { 0x90, 0xB8, 1 });
        Assert.Throws<AsmDasmException>(() => m_service.Disassemble(MCode32, opCodes, ref offset));
    }

    [Fact]
    public void PseudoCodeAndUCodeRefused()
    {
        // The label is the first token and db the second.
        Assert.True(m_service.CheckIsPseudoCode(MCode32, "msg: db 1"));
        Assert.True(m_service.CheckIsPseudoCode(MCode32, "x equ 5"));
        Assert.False(m_service.CheckIsPseudoCode(MCode32, "mov eax, 1"));
        Assert.Throws<AsmDasmException>(() => m_service.CheckIsPseudoCode(UCode, "db 1"));
    }
}
