/*
 * Two facts script sessions on the UIKit and Components scenes, sending command lines such as
 * wait, tap, key, click, touch and hold through Do or Type. They check the printed log, the Screen
 * listing, inspected objects and members read with Get, and each ends by expecting zero counted
 * exceptions.
 */
using Xunit;

public class ExampleTests
{
    [Fact]
    public void UIKitDialogsListBarsRadioSliderStatesSwappersAndCoins()
    {
        using (Session s = new Session(scene: "UIKit"))
        {
            s.Do("wait 0.1");
            Assert.DoesNotContain("Canvas/Dialog/", s.Screen()); // Hide(false) at its start plays no curve
            // Escape is pressed while the Quit dialog is up; the log checks below expect it to
            // answer that dialog with cancel.
            s.Type("wait 0.4\ntap Info\ntap okay_button\nwait 1\ntap Quit\nkey Escape\nwait 1\ntap Name");
            // Get reads the isOn member of the named type; after tapping Name the input dialog
            // must report true.
            Assert.True((bool)s.Get("ZALTANO.ZALTANOInputDialog", "isOn"));
            s.Type("wait 0.6\ntap Canvas/NameDialog/okay_button");
            Assert.Contains("log: info: okay", s.Output);
            Assert.Contains("log: quit: cancel", s.Output);
            Assert.Contains("log: name: Rider", s.Output);

            s.Type("tap List\nwait 0.5\ntap Canvas/Buttons/List\nwait 0.5\ntap Load\nwait 1.5\ntap hard\ntap More\ntap Mute\nwait 0.5\nkey Space\nwait 0.5\nkey D");
            s.Type("click 400 640\ndown Canvas/Selector/mask/container\nclick 250 640\nup Canvas/Selector/mask/container\ntap Add\ntap Collect\nwait 2.5");
            // Each expected line is looked for, with its log prefix, anywhere in the whole session
            // output.
            foreach (string line in new[] { "stages: sprites", "stages: ready", "bar: loaded", "radio: 2", "Swapper: board-blue", "Selector: board-blue", "swipe: 2" })
                Assert.Contains("log: " + line, s.Output);
            string screen = s.Screen();
            Assert.Contains("List/mask/content/item(Clone)/label: Item 3", screen);
            Assert.Contains("List/mask/content/item(Clone)/label: Item 4", screen);
            // Splitting on the exact line gives one more piece than it has occurrences, so two
            // pieces means Item 1 is listed once; the trailing newline keeps a label such as Item
            // 10 from counting.
            Assert.Equal(2, screen.Split("label: Item 1\n").Length);
            Assert.DoesNotContain("Canvas/Bar/", screen);
            Assert.Contains("Swapper/mask/container/template(Clone) [image board-green]", screen);
            Assert.Contains("Status/status_text: 99 %", screen);
            Assert.Contains("Radio/radios/hard [image on]", screen);
            Assert.Contains("Radio/radios/easy [image off]", screen);
            Assert.Contains("Slider/Value: 0.25", screen);
            Assert.Contains("Canvas/Light [image green]", screen);
            Assert.Contains("Sound/label: off", screen);
            Assert.Contains("Coins/Bank: 100", screen);
            Assert.Contains("Coins/Wallet: 0", screen);
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void ComponentsThrowDragMarkLayOutSwipeFlipBurstAndReload()
    {
        using (Session s = new Session(scene: "Components"))
        {
            s.Type("wait 0.3\nclick 150 400\nwait 1\nclick 590 730");
            // The two outputs are joined so the pattern may match in either; it needs a ropeLength
            // whose first decimal digit is 1 to 9, so 0.05 or 1.2 would fail.
            Assert.Matches(@"ropeLength = 0\.[1-9]", s.Do("hold Mouse1 1.5") + s.Do("inspect Demo"));
            Assert.Contains("log: Floor smudges: 1", s.Output);
            Assert.Contains("log: Carousel smudges: 1", s.Output);

            // The touch is mouse button 0 too: the Thrower throws at it.
            Assert.Contains("log: Floor smudges: 2", s.Type("touch begin 80 120\nwait 1\ntouch end 80 120"));
            Assert.Contains("rotation=(30.0, 45.0, 258.3)", s.Do("inspect shit"));
            Assert.Contains("log: swipe: Right", s.Type("touch begin 200 900\ntouch move 500 900\ntouch end 500 900"));
            Assert.Contains("log: flipped: hinge anchor (-0.3, 0.5), limits -45..30", s.Do("key F"));
            string sprayed = s.Type("key P\nhold Mouse0 0.1");
            Assert.Contains("particle: Sprayer x1", sprayed);
            Assert.Contains("Floor smudges: 3", sprayed);
            // Released off the arrow, the press ends all the same: the target stops turning.
            s.Type("touch begin 80 120\nwait 0.5\ntouch end 400 600\nwait 1");
            // The angle differs from the 258.3 read before this press, so the half-second touch
            // turned the target.
            Assert.Contains("rotation=(30.0, 45.0, 206.7)", s.Do("inspect shit"));

            string road = s.Do("hold UpArrow 3");
            Assert.Contains("log: road ends at z=107", road);
            string burst = s.Type("hold LeftArrow 0.8\nkey B");
            Assert.Contains("particle: Blood", burst);
            // Four seconds after the burst, the session must print a change to the Splash scene.
            Assert.Contains("scene: Splash", s.Do("wait 4"));
            Assert.Equal(0, s.Exceptions);
        }
    }
}
