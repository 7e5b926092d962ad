/*
 * Exercises SimpleMathExpression. The tests cover operator precedence, left-associative
 * subtraction, right-associative powers that bind tighter than a leading minus, implicit
 * multiplication, function names in any case and the variable x. TryEvaluate takes a resolver
 * callback that supplies other names by pushing values on the stack, and every failure leaves the
 * out result at 0. FunctionOfX sums power terms and prints them highest power first.
 */
using PrinoLix;
using Xunit;
using Options = PrinoLix.SimpleMathParser.EParseOptions;

public class SimpleMathTests : EngineTest
{
    /// <summary>
    /// Returns false for any name but "speed", so the evaluator treats other names as unknown; for
    /// "speed" it pushes the value 5.
    /// </summary>
    private static bool Speed(string name, SimpleMathExpression.IValueStack stack)
    {
        if (name != "speed") return false;
        stack.PushValues(5f);
        return true;
    }

    [Fact]
    public void ExpressionsEvaluateWithPrecedenceVariablesAndFunctions()
    {
        Assert.Equal(7f, SimpleMathExpression.EvaluateForX("1+2*3", 0f));
        // Left to right: (8-3)-2 = 3; grouping from the right would give 8-(3-2) = 7.
        Assert.Equal(3f, SimpleMathExpression.EvaluateForX("8-3-2", 0f));
        // Right to left: 2^(3^2) = 2^9 = 512, where (2^3)^2 would be 64.
        Assert.Equal(512f, SimpleMathExpression.EvaluateForX("2^3^2", 0f));
        // The power binds before the minus: -(2^2) = -4, not (-2)^2 = 4.
        Assert.Equal(-4f, SimpleMathExpression.EvaluateForX("-2^2", 0f));
        Assert.Equal(17f, SimpleMathExpression.EvaluateForX("x^2+1", 4f));
        Assert.Equal(6f, SimpleMathExpression.EvaluateForX("2x", 3f));
        Assert.Equal(3f, SimpleMathExpression.EvaluateForX(" x + 1 ", 2f));
        Assert.Equal(1f, SimpleMathExpression.EvaluateForX("Cos(x)", 0f));
        Assert.Equal(14f, SimpleMathExpression.EvaluateForX("2(3+4)", 0f));
        // Juxtaposed factors multiply: (2)·2·cos(0) = 2·2·1 = 4.
        Assert.Equal(4f, SimpleMathExpression.EvaluateForX("(x)2cos(0)", 2f));
        // Under PROGRAM, "0,5" reads as 0.5: 5·(2-0.5)/3 = 5·1.5/3 = 2.5.
        Assert.True(SimpleMathExpression.TryEvaluate("speed*(2-0,5)/3", Options.PROGRAM, Speed, out float result));
        Assert.Equal(2.5f, result);
    }

    [Theory]
    [InlineData("1+", Options.ALGEBRA)]
    [InlineData("(1+2", Options.ALGEBRA)]
    [InlineData("1=2", Options.ALGEBRA)]
    [InlineData("y+1", Options.ALGEBRA)]
    [InlineData("2speed", Options.PROGRAM)]
    [InlineData("speed*-1", Options.PROGRAM)]
    [InlineData("speed,(0.5),mod", Options.PROGRAM)]
    public void ABadExpressionReportsFailureAndNoPartialResult(string expr, Options options)
    {
        // Each case fails as a whole, and the out value is reset to 0 rather than left with a
        // partly computed number.
        Assert.False(SimpleMathExpression.TryEvaluate(expr, options, Speed, out float result));
        Assert.Equal(0f, result);
    }

    [Fact]
    public void AFunctionOfXRunsItsSegmentsAndDescribesThemHighestPowerFirst()
    {
        var f = new FunctionOfX
        {
            _segments = new[]
            {
                new FunctionOfX.FunctionSegment { _multiplier = 1f },
                new FunctionOfX.FunctionSegment { _multiplier = 2f, _powerInt = 2 },
                new FunctionOfX.FunctionSegment { _multiplier = 4f, _doUsePowerFloat = true, _powerFloat = 0.5f },
                new FunctionOfX.FunctionSegment { _multiplier = 3f, _powerInt = 1 },
            }
        };
        // 1 + 2·4² + 4·√4 + 3·4 = 1 + 32 + 8 + 12 = 53.
        Assert.Equal(53f, f.Run(4f));
        // Terms are ordered by power (2, 1, 0.5, then the constant), not by their order in the
        // array.
        Assert.Equal("2x^2 + 3x + 4x^0.5 + 1", FunctionOfX.MakeFunctionDescriptionString(f._segments));
        // Building the description leaves the array's order unchanged.
        Assert.Equal(1f, f._segments[0]._multiplier);
    }
}
