/*
 * Checks the dependency and completion rules of the web message layer. ManualMessage only counts
 * its executions, so each test decides when and how messages complete by calling Complete itself.
 * MultiMessage groups children into one result. Parallel test runs are disabled for the assembly,
 * since TestHost swaps the global Console.Out and the tests share static game state.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MessageLayerTests
{
	// A message that completes only when the test says so.
	class ManualMessage : IWebMessage
	{
		/// <summary>
		/// Stays 0 while dependencies are pending or after one fails, because DoExecute is then
		/// never reached.
		/// </summary>
		public int Executions;

		protected override void DoExecute()
		{
			Executions++;
		}
	}

	[Fact]
	public void DependentMessageRunsOnlyAfterAllDependenciesSucceed()
	{
		ManualMessage first = new ManualMessage(), second = new ManualMessage(), main = new ManualMessage();
		main.AddDependency(first);
		main.AddDependency(second);
		// Execute is called before either dependency finishes, so main has to wait for both.
		main.Execute();
		first.Complete(WebResult.SUCCESS, null);
		Assert.Equal(0, main.Executions);
		second.Complete(WebResult.SUCCESS, null);
		Assert.Equal(1, main.Executions);
	}

	[Fact]
	public void FailedDependencyCompletesWithDependenciesNotMetAndPassesTheError()
	{
		ManualMessage dependency = new ManualMessage(), main = new ManualMessage();
		main.AddDependency(dependency);
		string received = null;
		main.OnResponseRecieved += (msg, error) => received = error;
		main.Execute();
		dependency.Complete(WebResult.FAILED, "boom");
		Assert.Equal(0, main.Executions);
		Assert.Equal(WebResult.FAIL_DEPENDENCIES_NOT_MET, main.Result);
		// The handler receives the text "FAILED" rather than the dependency's own "boom".
		Assert.Equal("FAILED", received);
	}

	[Fact]
	public void MultiMessageCompletesWhenAllChildrenDoWithTheFirstFailure()
	{
		ManualMessage a = new ManualMessage(), b = new ManualMessage(), c = new ManualMessage();
		MultiMessage group = new MultiMessage(new List<IWebMessage> { a, b, c });
		group.Execute();
		// c finishes CANCELLED before b fails, yet the group reports FAILED, so its result is not
		// simply that of the earliest child to complete.
		c.Complete(WebResult.CANCELLED, null);
		a.Complete(WebResult.SUCCESS, null);
		Assert.False(group.IsComplete);
		b.Complete(WebResult.FAILED, "x");
		Assert.Equal(WebResult.FAILED, group.Result);

		// A group with no children completes with SUCCESS as soon as it runs.
		MultiMessage empty = new MultiMessage();
		empty.Execute();
		Assert.Equal(WebResult.SUCCESS, empty.Result);
	}

	[Fact]
	public void MultiMessageWithAnAlreadyCompleteChildWaitsForThePendingOne()
	{
		// Both orders are tried, so a child that is already complete never finishes the group,
		// whatever its position.
		foreach (bool completeFirst in new[] { true, false })
		{
			ManualMessage done = new ManualMessage(), pending = new ManualMessage();
			done.Complete(WebResult.SUCCESS, null);
			MultiMessage group = new MultiMessage(completeFirst ? new List<IWebMessage> { done, pending } : new List<IWebMessage> { pending, done });
			group.Execute();
			Assert.False(group.IsComplete);
			pending.Complete(WebResult.SUCCESS, null);
			Assert.Equal(WebResult.SUCCESS, group.Result);
		}
	}

	[Fact]
	public void DependenciesThatAlreadySucceededLetTheMessageRun()
	{
		ManualMessage done = new ManualMessage(), main = new ManualMessage();
		// The dependency completes before it is added, so Execute runs main at once.
		done.Complete(WebResult.SUCCESS, null);
		main.AddDependency(done);
		main.Execute();
		Assert.Equal(1, main.Executions);
	}

	[Fact]
	public void ImmediateCompleteMessageCompletesInsideExecute()
	{
		ImmediateCompleteMessageContext message = new ImmediateCompleteMessageContext(WebResult.FAILED);
		WebResult seen = WebResult.UNSENT;
		message.OnResponseRecieved += (msg, error) => seen = msg.Result;
		message.Execute();
		Assert.Equal(WebResult.FAILED, seen);
	}

	[Fact]
	public void CancelNotifiesOnceAndASecondExecuteDoesNothing()
	{
		ManualMessage message = new ManualMessage();
		int notified = 0;
		message.OnResponseRecieved += (msg, error) => notified++;
		message.Execute();
		// The second Cancel and Execute change nothing: one notification and one execution.
		message.Cancel();
		Assert.Equal(WebResult.CANCELLED, message.Result);
		message.Cancel();
		message.Execute();
		Assert.Equal(1, notified);
		Assert.Equal(1, message.Executions);
	}
}
