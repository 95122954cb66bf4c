using System.Linq;
using System.Threading.Tasks;
using SelmeDex.Models;
using Xunit;

namespace SelmeDex.Tests
{
    using Player = FsxLivePlayer<FsxMobileSession, FsxMobileShot>;

    public class LocalPlayersTests
    {
        [Fact]
        public async Task PlayersAddedUpdatedRemovedAndSelectedAreThereOnTheNextStart()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var ann = await dex.AddPlayer(new Player { playerName = "Ann" }, true);
            var second = await dex.AddDefaultPlayer();
            var cy = await dex.AddPlayer(new Player { playerName = "Cy" }, false);
            second.playerName = "Bo";
            second.Licenses = new System.Collections.Generic.List<string> { "FSX 2018" };
            await dex.UpdatePlayer(second);
            await dex.SetActivePlayer(second);
            await dex.RemovePlayer(cy);

            var next = await db.Reopen(dex);

            Assert.Equal(new[] { "Ann", "Bo" }, next.players.Select(p => p.playerName));
            Assert.Equal(second.ID, next.activeDataManager.ActivePlayer.ID);
            Assert.True(next.CheckIfAnyPlayersHaveFSXLicense());
        }

        [Fact]
        public void FirstStartMakesPlayerOneOnlyWhenAsked()
        {
            using var db = new TempDatabase();
            Assert.Null(db.Open().activeDataManager.ActivePlayer);

            using var other = new TempDatabase();
            Assert.Equal("Player 1", other.Open(addDefaultPlayer: true).activeDataManager.ActivePlayer.playerName);
        }

        [Fact]
        public async Task AStartWithPlayersButNoneChosenHasTheFirstActiveWhenItReturns()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var ann = await dex.AddPlayer(new Player { playerName = "Ann" }, false);

            var next = await db.Reopen(dex);

            Assert.Equal(ann.ID, next.activeDataManager.ActivePlayer?.ID);
        }

        [Fact]
        public async Task DefaultNameSkipsNamesInUse()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            await dex.AddPlayer(new Player { playerName = "Player 1" }, true);
            await dex.AddPlayer(new Player { playerName = "Player 3" }, false);

            Assert.Equal("Player 4", (await dex.AddDefaultPlayer()).playerName);
        }

        [Fact]
        public async Task RemovingTheActivePlayerSelectsTheFirstLeftAndNoneOnceNoneIsLeft()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var ann = await dex.AddPlayer(new Player { playerName = "Ann" }, false);
            var bo = await dex.AddPlayer(new Player { playerName = "Bo" }, true);

            await dex.RemovePlayer(bo);

            Assert.Equal(ann.ID, dex.activeDataManager.ActivePlayer.ID);
            var next = await db.Reopen(dex);
            Assert.Equal(ann.ID, next.activeDataManager.ActivePlayer.ID);

            await next.RemovePlayer(next.activeDataManager.ActivePlayer);

            Assert.Null(next.activeDataManager.ActivePlayer);
        }
    }
}
