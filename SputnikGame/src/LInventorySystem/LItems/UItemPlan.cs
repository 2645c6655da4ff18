/*
 * Defines the project table plan item, which counts as blank until its stack tag holds a saved
 * result. The name, tooltip, texture and slot drawing all branch on UPlanUtils' blank and full
 * tests. While shift is held, a full plan's slot draws its stored result item instead. Using a
 * full plan on the server clears its tag, which returns it to blank.
 */
using SputnikWin.LFeatures.LWindows;
using System.Drawing;
using Sputnik;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LNetwork;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LItems
{
    public class UItemPlan : UItemBase
    {
        private Bitmap _emptyTexture;
        private Bitmap _fullTexture;

        public override string Name => "plan";
        public override bool IsDisposed { get; set; }

        public UItemPlan()
        {
            SetMaxStackSize(null, 1);
        }

        public override string GetDisplayName(IGame game, IEntity entity, UItemStack stack)
        {
            // A missing tag, or a tag without a "result" key, counts as blank. Otherwise the
            // result stack is rebuilt from NBT on every call to build the name.
            if (stack.Tag == null || !stack.Tag.GetStackTagNbt().HasKey("result"))
                return "&6Blank Plan";

            UItemStack result = UNbtUtils.FromNbt<UItemStack>(stack.Tag.GetStackTagNbt().GetCompoundTag("result"));
            return "&6" + result.GetDisplayName(game, entity) + " Plan";
        }

        public override void GetInfoText(IGame game, IEntity entity, UItemStack stack, Sputnik.LGenerics.USafeArray<string> text)
        {
            if (UPlanUtils.IsBlankPlan(stack))
            {
                text.Add("Save Project Table plans");
            }
            else if (UPlanUtils.IsFullPlan(stack))
            {
                UItemStack[] neededStacks = UPlanUtils.GetShadowItems(stack);

                // A full plan with no readable ingredient stacks gets only the base text. It
                // returns early so that text isn't added twice.
                if (neededStacks == null || neededStacks.Length == 0)
                {
                    base.GetInfoText(game, entity, stack, text);
                    return;
                }

                // Lists the ingredients the plan needs, one line per report entry.
                string[] stackReport = UItemUtils.StacksToReportString(game, entity, neededStacks, false);

                foreach (string s in stackReport)
                    text.Add(s);

                // The shift state is read fresh on every call, so this hint disappears while shift
                // is held.
                if (!UKeyModifierState.New().ShiftDown)
                    text.Add("Hold shift to show the result item");

                text.Add("Activate to clear");
            }

            base.GetInfoText(game, entity, stack, text);
        }

        public override void RegisterTextures(IGame game)
        {
            if (game.Side == USide.Server) return;

            // Textures load only on the client. The blank image serves both as the default texture
            // and as the one GetTexture picks for blank plans.
            ItemTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource(@"./LImages/Interface/Items/planEmpty.png", false, false));
            _emptyTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource(@"./LImages/Interface/Items/planEmpty.png", false, false));
            _fullTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource(@"./LImages/Interface/Items/planFull.png", false, false));
        }

        public override Bitmap GetTexture(IGame game, IEntity entity, UItemStack stack, int renderPass) => UPlanUtils.IsBlankPlan(stack) ? _emptyTexture : _fullTexture;

        /// <summary>
        /// The override applies only while shift is held, the plan is full, and a result stack can
        /// be read from it.
        /// </summary>
        public override bool HasSlotDrawOverride(IGame game, IEntity entity, UItemStack stack)
        {
            if (!UKeyModifierState.New().ShiftDown) return false;
            if (!UPlanUtils.IsFullPlan(stack)) return false;

            return UPlanUtils.GetResult(stack) != null;
        }

        public override UItemStack GetSlotDrawOverride(IGame game, IEntity entity, UItemStack stack)
        {
            // Mirrors HasSlotDrawOverride, falling back to the plan stack itself when the override
            // doesn't apply.
            if (!UKeyModifierState.New().ShiftDown) return stack;
            if (!UPlanUtils.IsFullPlan(stack)) return stack;

            return UPlanUtils.GetResult(stack);
        }

        public override UItemStack UseItem(IGame game, IEntity entity, UItemStack stack, int argument)
        {
            // Clearing happens on the server; the client returns the stack unchanged.
            if (game.Side == USide.Client)
                return stack;

            if (UPlanUtils.IsFullPlan(stack))
            {
                // Dropping the whole tag turns a full plan back into a blank one. A blank plan
                // passes through unchanged.
                stack.Tag = null;

                if (entity is UEntityPlayer player)
                    player.Game.Server.ClientSendPacket(player.Client, UGameServerPackets.CreatePacketPlaySound(player.Client, UGameSoundType.GuiSuccess));
            }

            return base.UseItem(game, entity, stack, argument);
        }
    }
}
