using Xunit;

public class GateTests : EngineTest
{
    [Fact]
    public void AndIsOnWhileEveryInputIsOnAndANullInputCountsAsOff()
    {
        var a = Make<Activator>();
        var b = Make<Activator>();
        var and = Make<And>();
        and.Inputs = new[] { a, b };
        a.Activate();
        Run();
        Assert.False(and.On);
        b.Activate();
        Run();
        Assert.True(and.On);
        and.Inputs = new[] { a, null };
        Run();
        Assert.False(and.On);
    }

    [Fact]
    public void OrIsOnWhileAnyInputIsOn()
    {
        var a = Make<Activator>();
        var or = Make<Or>();
        or.Inputs = new[] { null, a };
        Run();
        Assert.False(or.On);
        a.Activate();
        Run();
        Assert.True(or.On);
    }

    [Fact]
    public void NotIsOnWhileItsInputIsOffAndOffWithoutAnInput()
    {
        var not = Make<Not>();
        Run();
        Assert.False(not.On);
        not.Input = Make<Activator>();
        Run();
        Assert.True(not.On);
        not.Input.Activate();
        Run();
        Assert.False(not.On);
    }

    [Fact]
    public void ExactIsOnWhileEveryInputMatchesAndAMissingActivatorIsAMismatch()
    {
        var a = Make<Activator>();
        var b = Make<Activator>();
        var exact = Make<Exact>();
        exact.Inputs = new[] { new ActivatorOutput { Activator = a, Output = true }, new ActivatorOutput { Activator = b, Output = false } };
        Run();
        Assert.False(exact.On);
        a.Activate();
        Run();
        Assert.True(exact.On);
        exact.Inputs[1].Activator = null;
        Run();
        Assert.False(exact.On);
    }

    [Fact]
    public void OrderedActivationNeedsTheOrderResetsOnAWrongStepAndActivatesOnce()
    {
        var inputs = new[] { Make<Activator>(), Make<Activator>(), Make<Activator>() };
        var ordered = Make<OrderedActivation>();
        ordered.Inputs = inputs;
        Run();
        inputs[0].Activate();
        inputs[2].Activate();
        Run();
        Assert.All(inputs, i => Assert.False(i.On));
        foreach (var input in inputs)
        {
            input.Activate();
            Run();
        }
        Assert.True(ordered.On);
        inputs[0].Deactivate();
        Run();
        Assert.False(ordered.On);
        Assert.All(inputs, i => Assert.False(i.On));
        foreach (var input in inputs)
            input.Activate();
        Run();
        Assert.False(ordered.On);
    }
}
