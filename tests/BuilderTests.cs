using System;
using System.Collections.Generic;
using System.IO.Ports;
using RS232_Display_Controller.COMController;
using RS232_Display_Controller.CommandBuilder;
using Xunit;

public class BuilderTests
{
    private const String NecPowerOn1 = "01304130413043024332303344363030303103730D";

    /// <summary>
    /// xUnit creates a new class instance for each fact, so params stored by one fact never reach
    /// another.
    /// </summary>
    private readonly NECScreenCommandBuilder nec = new NECScreenCommandBuilder();
    private readonly SamsungScreenCommandBuilder samsung = new SamsungScreenCommandBuilder();

    [Fact]
    public void NamedCommandBuildsFrame()
    {
        // With stripSpaces true the hex pairs are joined; with false each byte is separated by a
        // space.
        Assert.Equal(NecPowerOn1, nec.BuildCommand(ComController.Commands.POWER_ON, "1", true));
        Assert.Equal("01 30 41 30 41 30 43 02 43 32 30 33 44 36 30 30 30 31 03 73 0D",
            nec.BuildCommand(ComController.Commands.POWER_ON, "1", false));
        Assert.Equal("AA 11 01 01 01 14", samsung.BuildCommand(ComController.Commands.POWER_ON, "1", false));
        // A command with no template throws rather than yielding an empty frame.
        Assert.Throws<InvalidOperationException>(() => nec.BuildCommand(ComController.Commands.STATUS, "1", true));
        Assert.Throws<InvalidOperationException>(() => samsung.BuildCommand(ComController.Commands.INPUT_DP, "1", true));
        // A non-numeric id still builds a frame, with a fixed address in place of the id.
        Assert.StartsWith("01302A30", nec.BuildCommand(ComController.Commands.POWER_ON, "nope", true));
        Assert.StartsWith("AA11FE", samsung.BuildCommand(ComController.Commands.POWER_ON, "nope", true));
    }

    [Fact]
    public void CommandTextBuildsFrame()
    {
        // The STX token becomes byte 02, so this text gives the same frame as the named command.
        Assert.Equal(NecPowerOn1, nec.BuildCommand("41 30 43 STX 43 32 30 33 44 36 30 30 30 31", "1", true));
        Assert.Equal("AA 11 01 01 01 14", samsung.BuildCommand("11 ID 01 01", "1", false));
    }

    [Fact]
    public void RawMessageBuildsFrame()
    {
        Assert.Equal(NecPowerOn1, nec.BuildCommandNew("41 30 43 02 43 32 30 33 44 36 30 30 30 31", "1", true));
        // The checksum is the low byte of the sum after AA: 11+01+01+01 = 14.
        Assert.Equal("AA1101010114", samsung.BuildCommandNew("11 ID 01 01", "1", true));
        // An empty message gives an empty string, not a bare header.
        Assert.Equal("", samsung.BuildCommandNew("", "1", true));
    }

    [Fact]
    public void NecReplyIsRead()
    {
        var reply = new byte[] { 0x4F, 0x4B, 0x0D };
        // BuildResponse returns the text without the trailing 0D, while BuildResponseNew returns
        // every byte as hex.
        Assert.Equal("OK", nec.BuildResponse(reply).data);
        Assert.Equal("4F 4B 0D", nec.BuildResponseNew(reply).data);
    }

    [Fact]
    public void SamsungReplyIsRead()
    {
        var ack = new byte[] { 0xAA, 0xFF, 0x01, 0x04, 0x41, 0x00, 0x01, 0x02, 0x46 };
        // Both readers must agree on the same reply.
        foreach (var response in new[] { samsung.BuildResponse(ack), samsung.BuildResponseNew(ack) })
        {
            Assert.True(response.success);
            // -2 is the success code, and data joins the bytes before the checksum with dashes.
            Assert.Equal(-2, response.errorCode);
            Assert.Equal("01-02", response.data);
        }

        var nack = samsung.BuildResponse(new byte[] { 0xAA, 0xFF, 0x01, 0x03, 0x4E, 0x11, 0x0C, 0x6E });
        Assert.False(nack.success);
        // The error code is the byte before the checksum: 0C = 12.
        Assert.Equal(12, nack.errorCode);

        var broadcast = samsung.BuildResponse(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 });
        Assert.True(broadcast.success);
        // An all-zero reply counts as success, not as unreadable.
        Assert.Equal("Sent to all, no response expected", broadcast.data);

        // Short or unrecognised frames give -1 instead of throwing.
        foreach (var unreadable in new[] { new byte[] { 0xAA, 0xFF }, new byte[] { 0xAA, 0xFF, 0x01, 0x03, 0x58, 0x11 } })
        {
            var response = samsung.BuildResponse(unreadable);
            Assert.False(response.success);
            Assert.Equal(-1, response.errorCode);
        }
    }

    [Fact]
    public void ParamsAreEncodedAndPlaced()
    {
        nec.BuildParamsData(new List<string> { "10" });
        // 10 is 0A, sent as ASCII '0' and 'A' = 30 41. P4 takes it padded to four digits.
        Assert.Equal("3041", nec.GetParamsData());
        Assert.Equal("C2 30303041", nec.BuildCommandWithParamsData("C2 P4", nec.GetParamsData()));

        samsung.BuildParamsData(new List<string> { "5", "300" });
        // 5 fits in one byte, while 300 takes two: 01 2C.
        Assert.Equal("05012C", samsung.GetParamsData());
        Assert.Equal("11 01 05012C", samsung.BuildCommandWithParamsData("11 01 ", samsung.GetParamsData()));
    }

    [Fact]
    public void BadParamsAreSkippedByNecAndRejectedBySamsung()
    {
        nec.BuildParamsData(new List<string> { "x" });
        Assert.Equal("", nec.GetParamsData());
        Assert.Throws<FormatException>(() => samsung.BuildParamsData(new List<string> { "x" }));
    }

    [Fact]
    public void RSTableIsFilled()
    {
        nec.InitRSData();
        Assert.Equal(new[] { "power-on", "power-off", "switch-vga" }, nec.GetRSData().ConvertAll(rs => rs.unityCommand));
        samsung.InitRSData();
        Assert.Empty(samsung.GetRSData());
    }

    [Fact]
    public void SerialPortSpecIs9600_8N1()
    {
        foreach (ScreenCommandBuilder builder in new ScreenCommandBuilder[] { nec, samsung })
        {
            var spec = builder.GetSerialPortSpec();
            Assert.Equal(9600, spec.baudRate);
            Assert.Equal(Parity.None, spec.parity);
            Assert.Equal(8, spec.dataBits);
            Assert.Equal(StopBits.One, spec.stopBits);
            Assert.Equal(Handshake.None, spec.handshake);
        }
    }

    [Fact]
    public void ChecksumRules()
    {
        // The sum FF+01+10 = 0x110 keeps only its low byte, 10.
        Assert.Equal("AAFF011010", samsung.BuildCommandNew("FF ID 10", "1", true));
        Assert.Equal("AA000100010002", samsung.BuildCommandNew("00 ID 00 01 00", "1", true));
        // Assert.Throws matches the exact type, so non-hex input must raise Exception itself.
        Assert.Throws<Exception>(() => nec.BuildCommand("ZZ", "1", true));
        Assert.Throws<Exception>(() => samsung.BuildCommandNew("ZZ ID", "1", true));
    }
}
