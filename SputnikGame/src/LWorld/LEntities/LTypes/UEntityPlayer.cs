using System.Linq;
using Sputnik.LDateTime;
using Sputnik.LGenerics;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LMath;
using SputnikGame.LNetwork;
using SputnikGame.LWorld.LBlocks;
using SputnikGame.LWorld.LTileEntities;
using SputnikGame.LWorld.LTileEntities.LTypes;

namespace SputnikGame.LWorld.LEntities.LTypes
{
    /// <summary>
    /// Player entity that lives on both sides; Client is used only on the client side and
    /// Serv/Game.Server only on the server side, so most members branch on Game.Side before
    /// touching either.
    /// </summary>
    public class UEntityPlayer : UEntity, IPlayer
    {
        /// <summary>
        /// Reference to the client's console, null if this entity is on the server-side.
        /// </summary>
        public IClient Client;

        /// <summary>
        /// Reference to the game server or null, if on the client-side.
        /// </summary>
        public IServer Serv;

        /// <summary>
        /// The player's vault.
        /// </summary>
        public UContainer Container;

        /// <summary>
        /// The player's hot bar.
        /// </summary>
        public UContainer ContainerHotBar;

        /// <summary>
        /// Shared by every player instance, because the set of all stacks is built once from the
        /// item and block registries and then reused.
        /// </summary>
        private static UItemStack[] _cachedStacks;
        
        private UItemStack _itemStack;
        /// <summary>
        /// Set by explicit change calls and cleared only after the held stack is sent, so a change
        /// made between update ticks still reaches the client.
        /// </summary>
        private bool _itemStackChanged;

        /// <summary>
        /// The currently opened container.
        /// </summary>
        public UContainer OpenContainer;
        
        /// <summary>
        /// Copy of the held stack as it was last sent; HasItemStackChanged compares against this
        /// copy so that edits made in place to the held stack are still detected.
        /// </summary>
        private UItemStack _lastItemStack;

        /// <summary>
        /// How many credit the player has.
        /// </summary>
        public double Credits = 1000000;
        
        /// <summary>
        /// Inventory and container sync runs at most once per 50-unit interval rather than on every
        /// Update call.
        /// </summary>
        private readonly UTicky _updateTicky = new UTicky(50);
        /// <summary>
        /// GUI-side change detection runs on a slower 300-unit interval than slot sync.
        /// </summary>
        private readonly UTicky _detectionGuiTicky = new UTicky(300);

        /// <summary>
        /// Inventory objects that the player controls.
        /// </summary>
        public USafeDictionary<uint, UTileEntity> InventoryObjects;

        /// <summary>
        /// Creates a new player entity.
        /// </summary>
        public UEntityPlayer()
        {
            // Both stay null until the hosting side assigns one of them; Container and
            // ContainerHotBar are only created later in AssignInventory.
            Client = null;
            Serv = null;

            InventoryObjects = new USafeDictionary<uint, UTileEntity>();
            IsInventoryCreativeMode = false;
            // The hot bar is fixed at 10 slots, while the main inventory size comes from the game
            // constants.
            Inventory = new UInventoryWithUpdates(UGameConstants.DefaultInventorySlotSize);
            InventoryHotBar = new UInventoryWithUpdates(10);
        }

        /// <summary>
        /// Called every tick, entities are updated from here.
        /// </summary>
        public virtual void Update()
        {
            // The timers are started lazily on the first tick, so the first sync happens one full
            // interval after the player starts updating.
            if (!_updateTicky.Started)
            {
                _updateTicky.Start();
            }

            if (_updateTicky.Done)
            {
                // Restarting before doing the work keeps the interval measured from the start of
                // each pass.
                _updateTicky.Start();
                
                Inventory.OnUpdateEntityItems(Game, this);
                Inventory.OnUpdateItems(Game);
                
                InventoryHotBar.OnUpdateEntityItems(Game, this);
                InventoryHotBar.OnUpdateItems(Game);
                
                // The player's own tile entities are ticked at a dummy 0,0,0 position because they
                // are not placed in the world.
                foreach (var tileEntity in InventoryObjects.Content)
                {
                    tileEntity.Value.OnUpdate(World, 0, 0, 0);
                }
                
                if (Game.Side == USide.Server)
                {
                    // The flags are cleared before detection runs, so a change raised during
                    // DetectAndSendChanges is kept for the next pass instead of being lost.
                    Inventory.Changed = false;
                    // This requires AssignInventory to have run on the server first; Container and
                    // ContainerHotBar are null until then.
                    Container.DetectAndSendChanges();

                    InventoryHotBar.Changed = false;
                    ContainerHotBar.DetectAndSendChanges();

                    OpenContainer?.DetectAndSendChanges();
                }
            }

            if (!_detectionGuiTicky.Started)
            {
                _detectionGuiTicky.Start();
            }
            
            if (_detectionGuiTicky.Done)
            {
                _detectionGuiTicky.Start();
                if (Game.Side == USide.Server)
                {
                    Container.DetectAndSendGuiChanges();
                    ContainerHotBar.DetectAndSendGuiChanges();

                    OpenContainer?.DetectAndSendGuiChanges();
                }
            }

            // The held item is checked on every tick, not on the throttled interval, so cursor
            // changes reach the client without delay.
            if (Game.Side == USide.Server)
            {
                DetectAndSendChangesHeldItem(Game);
            }
        }

        /// <summary>
        /// All the existing itemstacks.
        /// </summary>
        public static UItemStack[] AllStacks
        {
            get
            {
                // Lazy build: the first read fixes the contents, so the item and block registries
                // must be complete before then, or the setter must reset the cache to null.
                if (_cachedStacks != null)
                {
                    return _cachedStacks;
                }

                _cachedStacks = UItems.ItemStacks.Concat(UBlocks.BlockStacks).ToArray();

                return _cachedStacks;
            }
            set => _cachedStacks = value;
        }

        /// <summary>
        /// The player's inventory.
        /// </summary>
        public virtual UInventoryWithUpdates Inventory { get; set; }
        
        /// <summary>
        /// The player's inventory hot bar.
        /// </summary>
        public virtual UInventoryWithUpdates InventoryHotBar { get; set; }
        
        /// <summary>
        /// Override to the currently held item, this interface serves for overriding the held item.  The <see cref="HeldStack"/> will return this override.
        /// </summary>
        public virtual UItemStack HeldStackOverride { get; set; }

        /// <summary>
        /// Returns true if the inventory is in creative mode, this allows the player to carry as much items as it can have, in theory.
        /// </summary>
        public virtual bool IsInventoryCreativeMode { get; set; }
        
        /// <summary>
        /// Returns true if the inventory is allowed to spawn items from nothing.  Only works if <see cref="IsInventoryCreativeMode"/> is also true.
        /// </summary>
        public virtual bool CanSpawnItems { get; set; }
        
        /// <summary>
        /// The currently held item stack.
        /// </summary>
        public virtual UItemStack HeldStack => HeldStackOverride ?? HeldStackWithoutOverride;

        /// <summary>
        /// The currently hel item stack with any overrides ignored.
        /// </summary>
        public virtual UItemStack HeldStackWithoutOverride => GetItemStack();

        /// <summary>
        /// Returns true if the held stack in the inventory has changed.
        /// </summary>
        /// <returns></returns>
        public virtual bool HasItemStackChanged()
        {
            if (_itemStack != null)
            {
                // An in-place edit of the held stack is caught by comparing it with the copy taken
                // at the last send. A held stack that became null is only reported through the
                // flag.
                if (!UItemStack.IsItemStacksEqual(_itemStack, _lastItemStack))
                {
                    return true;
                }
            }

            return _itemStackChanged;
        }
        
        /// <summary>
        /// Call this when the held item stack has changed.  Will be ignored if on the client-side.
        /// </summary>
        /// <returns></returns>
        public virtual void ItemStackChanged()
        {
            _itemStackChanged = true;
        }

        /// <summary>
        /// Gets the itemstack in the inventory.
        /// </summary>
        /// <returns></returns>
        public virtual UItemStack GetItemStack()
        {
            return _itemStack;
        }

        /// <summary>
        /// Sets the itemstack inside the inventory.
        /// </summary>
        public virtual void SetItemStack(UItemStack stack)
        {
            _itemStack = stack;
            // The snapshot is refreshed here, so it is the flag set below that forces the next
            // send.
            SetItemStackData();
            _itemStackChanged = true;
        }

        /// <summary>
        /// Sends the held itemstack to the player.
        /// </summary>
        public virtual void SendItemStack()
        {
            if (Game.Side != USide.Server)
            {
                return;
            }

            // This sends the current held stack, which can be null, then snapshots it and clears
            // the flag so it is not sent again until it changes.
            Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketHeldStack(Client, _itemStack));
            SetItemStackData();
            _itemStackChanged = false;
        }
        
        /// <summary>
        /// Assigns the data of the itemstack to be an unique new object instead of sharing the same as the sent object.
        /// </summary>
        private void SetItemStackData()
        {
            if (_itemStack == null)
            {
                _lastItemStack = (null);
                return;
            }

            // A clone is stored because keeping the same reference would make later in-place edits
            // compare equal to themselves and never be sent.
            _lastItemStack = _itemStack.Clone;
        }
        
        /// <summary>
        /// Drops an itemstack.  This method serves to be overriden at the specification of the game settings being used.  If you are seeing this, you either are using default settings, or you did call the interface incorrectly.
        /// </summary>
        /// <param name="stack"></param>
        public virtual void DropItemStack(UItemStack stack)
        {
        }

        /// <summary>
        /// Called to inform IPlayer clients their inventory has changed in a slot.
        /// </summary>
        public virtual void SendSlotContents(UContainer container, int slotIndex, UItemStack stack)
        {
            if (Game.Side != USide.Server)
            {
                return;
            }

            // Container id mapping: 1 is the player vault, 2 is the hot bar, and 0 is any other
            // open container. The hot bar check runs second, so it wins if both fields reference
            // the same object.
            uint containerId = 0;
            if (container == Container) containerId = 1;
            if (container == ContainerHotBar) containerId = 2;
            
            Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketSlotUpdate(Client, containerId, slotIndex, stack));
        }

        /// <summary>
        /// Called to inform IPlayer clients their inventory has changed in a slot.
        /// </summary>
        public virtual void SendSlotsContents(UContainer container, int[] slotIndexes, UItemStack[] stacks)
        {
            if (Game.Side != USide.Server)
            {
                return;
            }

            uint containerId = 0;
            if (container == Container) containerId = 1;
            if (container == ContainerHotBar) containerId = 2;

            // A single changed slot goes through the single-slot packet. Otherwise the batch
            // packet is used, and the two arrays are expected to line up index by index.
            if (slotIndexes.Length == 1 && stacks.Length == 1)
            {
                Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketSlotUpdate(Client, containerId, slotIndexes[0], stacks[0]));
                return;
            }
            
            Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketSlotsUpdate(Client, containerId, slotIndexes, stacks));
        }

        /// <summary>
        /// Gives an itemstack to the player's inventory.
        /// </summary>
        public virtual bool GiveStack(UItemStack stack)
        {
            return GiveStack(stack, UGIveItemType.Automatic, false);
        }

        /// <summary>
        /// Gives an itemstack to the player's inventory.
        /// </summary>
        public virtual bool GiveStack(UItemStack stack, UGIveItemType type)
        {
            return GiveStack(stack, type, false);
        }

        /// <summary>
        /// Gives an itemstack to the player's inventory; if <paramref name="testOnly"/> is true, only checks whether it fits without placing it.
        /// </summary>
        public virtual bool GiveStack(UItemStack stack, bool testOnly)
        {
            return GiveStack(stack, UGIveItemType.Automatic, testOnly);
        }
        
        /// <summary>
        /// Gives an itemstack to the player's inventory.
        /// </summary>
        public virtual bool GiveStack(UItemStack stack, UGIveItemType type, bool testOnly)
        {
            // Every branch tries to merge into existing stacks before adding to empty slots, so
            // partial stacks are filled first. The order in which the two inventories are tried
            // decides where leftovers end up.
            if (type == UGIveItemType.PrioritizeInventory)
            {
                if (UInventoryUtils.MergeToInventory(Inventory, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(Inventory, stack, testOnly)) return true;
                if (UInventoryUtils.MergeToInventory(InventoryHotBar, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(InventoryHotBar, stack, testOnly)) return true;
            } else if (type == UGIveItemType.PrioritizeHotBar)
            {
                if (UInventoryUtils.MergeToInventory(InventoryHotBar, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(InventoryHotBar, stack, testOnly)) return true;
                if (UInventoryUtils.MergeToInventory(Inventory, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(Inventory, stack, testOnly)) return true;
            } else if (type == UGIveItemType.Inventory)
            {
                if (UInventoryUtils.MergeToInventory(Inventory, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(Inventory, stack, testOnly)) return true;
            } else if (type == UGIveItemType.HotBar)
            {
                if (UInventoryUtils.MergeToInventory(InventoryHotBar, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(InventoryHotBar, stack, testOnly)) return true;
            }
            else
            {
                // Automatic mode merges across the hot bar and the inventory before using any
                // empty slot in either. It returns false if nothing accepted the stack.
                if (UInventoryUtils.MergeToInventory(InventoryHotBar, stack, testOnly)) return true;
                if (UInventoryUtils.MergeToInventory(Inventory, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(InventoryHotBar, stack, testOnly)) return true;
                if (UInventoryUtils.AddToInventory(Inventory, stack, testOnly)) return true;
            }

            return false;
        }
        
        

        /// <summary>
        /// Sends the itemstack to the player if it has changed.
        /// </summary>
        private void DetectAndSendChangesHeldItem(IGame game)
        {
            if (game.Side != USide.Server)
            {
                return;
            }

            if (!HasItemStackChanged())
            {
                return;
            }

            SendItemStack();
        }

        /// <summary>
        /// Opens a GUI.  Called when the message is received by the connected client.
        /// </summary>
        public virtual void HandleOpenInventory(uint id)
        {
            // Owned tile entities are checked first, so a tile entity registered under id 0, 1 or
            // 2 would take over the built-in self, crafting and advanced crafting screens.
            if (InventoryObjects.TryGetValue(id, out var tileInfo))
            {
                tileInfo.OnOpenGui(this);
                return;
            }

            if (id == 0)
            {
                OpenSelfInventory();
                return;
            }

            if (id == 1)
            {
                OpenSelfCraftInventory(false);
                return;
            }
            
            if (id == 2)
            {
                OpenSelfCraftInventory(true);
            }
        }

        /// <summary>
        /// Opens up an inventory from an itemstack.
        /// </summary>
        public virtual void OpenItemInventory(UContainer container)
        {
            if (OpenContainer != null)
            {
                // The hot bar container stays open alongside other screens, so its close hook is
                // skipped when it happens to be the open container.
                if (OpenContainer != ContainerHotBar)
                {
                    OpenContainer.OnGuiClosed(this);
                }
                OpenContainer = null;
            }
            
            switch (Game.Side)
            {
                case USide.Client:
                    HeldStackOverride = null;
                    
                    OpenContainer = container;
                    Client.OpenInventory();
                    break;
                
                case USide.Server:
                    // A refused open is answered with a close packet so the client does not keep a
                    // screen open that the server never attached.
                    if (!container.GetCanOpenGui(this))
                    {
                        Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketCloseInventory(Client));
                        return;
                    }

                    OpenContainer = container;
                    container.OnGuiOpened(this);
                    break;
            }
        }

        /// <summary>
        /// Opens a container from a TileEntity.
        /// </summary>
        public virtual void OpenProviderInventory(uint id, UContainer container)
        {
            if (OpenContainer != null)
            {
                if (OpenContainer != ContainerHotBar)
                {
                    OpenContainer.OnGuiClosed(this);
                }
                OpenContainer = null;
            }
            
            switch (Game.Side)
            {
                case USide.Client:
                    HeldStackOverride = null;
                    
                    OpenContainer = container;
                    Client.OpenInventory();
                    break;
                
                case USide.Server:
                    if (!container.GetCanOpenGui(this))
                    {
                        Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketCloseInventory(Client));
                        return;
                    }
                    
                    // Only provider screens send the open packet with the id; item screens rely on
                    // the client having opened them itself.
                    Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketOpenInventory(Client, id));
                    
                    OpenContainer = container;
                    container.OnGuiOpened(this);
                    break;
            }
        }

        /// <summary>
        /// Opens up the player's self crafting inventory (basic).
        /// </summary>
        public virtual void OpenSelfCraftInventory(bool advanced)
        {
            // Unlike the other open methods, this one also closes the hot bar container when it is
            // the open container.
            if (OpenContainer != null)
            {
                OpenContainer.OnGuiClosed(this);
                OpenContainer = null;
            }
            
            // The grid is 3 wide for advanced crafting and 2 wide for basic; the ids 2 and 1 sent
            // below match what HandleOpenInventory expects.
            OpenContainer = new UContainerCraftingBasic(Game, advanced ? 3 : 2);
            
            if (Game.Side == USide.Server)
            {
                OpenContainer.OnGuiOpened(this);
            }

            switch (Game.Side)
            {
                case USide.Client:
                    HeldStackOverride = null;

                    Client.OpenInventory();
                    break;
                
                case USide.Server:
                    Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketOpenInventory(Client, advanced ? (uint)2 : 1));
                    break;
            }
        }

        /// <summary>
        /// Opens up the player's self inventory.
        /// </summary>
        public virtual void OpenSelfInventory()
        {
            if (OpenContainer != null)
            {
                if (OpenContainer != ContainerHotBar)
                {
                    OpenContainer.OnGuiClosed(this);
                }
                OpenContainer = null;
            }

            switch (Game.Side)
            {
                case USide.Client:
                    HeldStackOverride = null;
                    // The self inventory uses the always-open Container and ContainerHotBar, so no
                    // OpenContainer is kept.
                    OpenContainer = null;
                    
                    Client.OpenInventory();
                    break;
                
                case USide.Server:
                    Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketOpenInventory(Client, 0u));
                    break;
            }
        }

        /// <summary>
        /// Closes the currently opened container.
        /// </summary>
        public virtual void CloseInventory(bool doNotInform = false)
        {
            switch (Game.Side)
            {
                case USide.Client:
                    Client.CloseInventory();
                    HeldStackOverride = null;
                    break;
                
                case USide.Server:
                    OpenContainer?.OnGuiClosed(this);
                    
                    if (!doNotInform)
                    {
                        Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketCloseInventory(Client));
                    }

                    break;
            }
            
            // Cleared on both sides. A client with no open container falls back to the self
            // inventory view.
            OpenContainer = null;
        }

        /// <summary>
        /// Called to make the Player containers and assign them to their inventories.
        /// </summary>
        public virtual void AssignInventory()
        {
            Container = new UContainerClient(Game, this);
            ContainerHotBar = new UContainerClientHotBar(Game, this);

            if (Game.Side == USide.Server)
            {
                Container.OnGuiOpened(this);
                ContainerHotBar.OnGuiOpened(this);
            }

            // Add is used, so calling AssignInventory twice on the same player will collide on
            // these ids.
            InventoryObjects.Add(UTileEntities.Vault.Id, new UTileEntityVault(Game));
            InventoryObjects.Add(UTileEntities.CraftingAdvanced.Id, new UTileEntityCraftingAdvanced(Game));
            InventoryObjects.Add(UTileEntities.Furnace.Id, new UTileEntityFurnace(Game));
            InventoryObjects.Add(UTileEntities.FurnaceAdvanced.Id, new UTileEntityFurnaceAdvanced(Game));
            InventoryObjects.Add(UTileEntities.FurnaceSuper.Id, new UTileEntityFurnaceSuper(Game));
            InventoryObjects.Add(UTileEntities.Fabricator.Id, new UTileEntityFabricator(Game));
            InventoryObjects.Add(UTileEntities.Transmutation.Id, new UTileEntityTransmutation(Game));
        }

        /// <summary>
        /// Handles a slot click in the given container.
        /// </summary>
        public virtual void SlotClick(int slotIndex, int argument, int function, UContainer container, bool playSounds)
        {
            SlotClick(slotIndex, argument, function, container, playSounds, out _);
        }
        
        /// <summary>
        /// Handles a slot click in the given container.
        /// </summary>
        public virtual void SlotClick(int slotIndex, int argument, int function, UContainer container, bool playSounds, out UGameSoundType playedSound)
        {
            playedSound = UGameSoundType.None;
            if (container == null) { return; }

            // FuncCreative goes through before the CanInteractWith check and without any sound.
            if (Game.Side == USide.Server && function == UContainer.FuncCreative && IsInventoryCreativeMode)
            {
                container.SlotClick(slotIndex, argument, function, this);
                return;
            }
            
            if (!container.CanInteractWith(this)) { return; }
            var slot = container.GetSlot(slotIndex);
            // FuncUseItem uses an item in place. An emptied or null result clears the slot, and it
            // runs on either side.
            if (function == UContainer.FuncUseItem)
            {
                // The player can perform this function without it being sent to the server, because this functions only sign is to exist on the client.
                if (slot == null || !slot.GetHasStack() || !slot.CanTakeStack(this))
                {
                    return;
                }
            
                UItemStack stack = slot.GetStack().UseItem(Game, this, argument);
            
                if (stack == null || stack.StackSize <= 0)
                {
                    slot.PutStack(null);
                }
                
                return;
            }
            
            if (Game.Side != USide.Server)
            {
                return;
            }

            // The held state is captured before the click so the sound can be picked from how the
            // carried stack changed.
            var playerCarriedItemBefore = HeldStack != null;
            var assignedStack = slot != null && slot.GetHasStack() ? slot.GetStack() : null;
            var previousItem = HeldStack;
            var previousItemTotal = previousItem != null ? previousItem.StackSize : 0;
            var previousItemId = previousItem != null ? previousItem.ItemId : 0;

            container.SlotClick(slotIndex, argument, function, this);

            if (!playSounds)
            {
                return;
            }

            var playerCarriedItemAfter = HeldStack != null;
            var assignedStack2 = slot != null && slot.GetHasStack() ? slot.GetStack() : null;
            var currentItem = HeldStack;
            var currentItemTotal = currentItem != null ? currentItem.StackSize : 0;
            var currentItemId = currentItem != null ? currentItem.ItemId : 0;

            // SlotDrop is the eject target and SlotTrash the creative trash. Either counts when the
            // carried stack vanished or shrank.
            bool wasDropped = slotIndex == UContainer.SlotDrop && ((previousItem != null && currentItem == null) || previousItemTotal > currentItemTotal);
            bool wasEjected = function == UContainer.FuncDropSlotStack && assignedStack != null && assignedStack2 == null;

            bool wasTrashedByCreative = slotIndex == UContainer.SlotTrash && ((previousItem != null && currentItem == null) || previousItemTotal > currentItemTotal);
            bool wasTrashedByCreative2 = function == UContainer.FuncTrashSlotStack && assignedStack != null && assignedStack2 == null;

            // The checks are ordered by priority: eject or trash first, then picking up or putting
            // down, then a change of item id, then a change of count. Place is the default.
            if (wasDropped || wasEjected)
            {
                playedSound = UGameSoundType.InventoryEjectItem;
                Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketPlaySound(Client, playedSound));
                return;
            }
            
            if (wasTrashedByCreative || wasTrashedByCreative2)
            {
                playedSound = UGameSoundType.InventoryTrashItem;
                Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketPlaySound(Client, playedSound));
                return;
            }
            
            if (playerCarriedItemAfter && !playerCarriedItemBefore)
            {
                playedSound = UGameSoundType.InventoryPickup;
                Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketPlaySound(Client, playedSound));
                return;
            }

            if (!playerCarriedItemAfter && playerCarriedItemBefore)
            {
                playedSound = UGameSoundType.InventoryPlace;
                Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketPlaySound(Client, playedSound));
                return;
            }

            // Swapping to a different item id sounds like a pickup even though the hand was full
            // both before and after.
            if (previousItemId != currentItemId)
            {
                playedSound = UGameSoundType.InventoryPickup;
                Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketPlaySound(Client, playedSound));
                return;
            }

            if (currentItemTotal != previousItemTotal)
            {
                playedSound = UGameSoundType.InventoryPlace;
                Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketPlaySound(Client, playedSound));
                return;
            }
            
            playedSound = UGameSoundType.InventoryPlace;
            Game.Server.ClientSendPacket(Client, UGameServerPackets.CreatePacketPlaySound(Client, playedSound));
        }
    }
}
