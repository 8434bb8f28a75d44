using System;
using RS232_Display_Controller.COMController;
using RS232_Display_Controller.CommandBuilder;

var nec = new NECScreenCommandBuilder();
var samsung = new SamsungScreenCommandBuilder();

Console.WriteLine("NEC power on, screen 1:     " + nec.BuildCommand(ComController.Commands.POWER_ON, "1", false));
Console.WriteLine("Samsung HDMI, screen 2:     " + samsung.BuildCommand(ComController.Commands.INPUT_HDMI, "2", true));

// An ACK reply from screen 2 to the HDMI command: head, FF, id, length, 'A', command, data, checksum.
var reply = samsung.BuildResponse(new byte[] { 0xAA, 0xFF, 0x02, 0x03, 0x41, 0x14, 0x21, 0x7A });
Console.WriteLine("Samsung reply: success " + reply.success + ", code " + reply.errorCode + ", data " + reply.data);
