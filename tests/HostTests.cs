using Xunit;

public unsafe class HostTests
{
    [Fact]
    public void StartsAndExitsWithExitInstanceValue()
    {
        Program.Folder();
        Program.Start(new[] { "ViewOnRotateNext" });
        Program.Run();
        Assert.Equal(1, Program.Int(Program.View, 17008));
        Assert.Equal(0, Module.AppExitInstance(Module.theApp));
    }
}
