/*
 * Exercises PointsService and PollService against a TestDatabase that xUnit creates with each
 * test's class instance and that Dispose releases after the test. PointsService tallies points per
 * user name, GetStars maps a total to stars, and PollService picks the active poll by its start
 * date.
 */
using System;
using System.Linq;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using Xunit;

namespace LANRENEX.Tests
{
    public class ServiceRulesTests : IDisposable
    {
        private readonly TestDatabase _database = new TestDatabase();

        public void Dispose() => _database.Dispose();

        [Fact]
        public void PointsTotalCountsOnlyThatMembersPoints()
        {
            var points = new PointsService();
            points.Create(new Point { UserName = "ann", Type = ActivityType.Join });
            points.Create(new Point { UserName = "ann", Type = ActivityType.Content, Data = "Apples" });
            points.Create(new Point { UserName = "bob", Type = ActivityType.Poll });

            // Only ann's two rows count, whatever their type; an unknown user gives 0.
            Assert.Equal(2, points.Get("ann"));
            Assert.Equal(0, points.Get("nobody"));
        }

        [Theory]
        [InlineData(9, 0)]
        [InlineData(10, 1)]
        [InlineData(120, 5)]
        public void StarsComeEveryTenPointsUpToFive(int points, int stars)
        {
            // The cases pin the bounds: 9 points give 0 stars, 10 give 1, and 120 is capped at 5.
            Assert.Equal(stars, new PointsService().GetStars(points));
        }

        [Fact]
        public void ActivePollIsTheNewestThatHasStarted()
        {
            var polls = new PollService();
            Assert.Null(polls.GetActive());

            polls.Create(new PollViewModel { Question = "Future", Answer1 = "A", Id1 = 1, PollId = 1, StartDate = DateTime.Now.AddDays(1) });
            // A poll starting tomorrow must not be active yet.
            Assert.Null(polls.GetActive());

            polls.Create(new PollViewModel { Question = "Older", Answer1 = "A", Id1 = 1, PollId = 2, StartDate = DateTime.Now.AddDays(-9) });
            polls.Create(new PollViewModel { Question = "Newer", Answer1 = "A", Id1 = 1, PollId = 3, StartDate = DateTime.Now.AddDays(-2) });

            // A new PollService must find the same stored polls; "Newer" wins as the most recent
            // start in the past.
            Assert.Equal("Newer", new PollService().GetActive().Question);
        }
    }
}
