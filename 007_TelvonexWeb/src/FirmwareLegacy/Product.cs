/*
 * Names a product and holds its legacy firmware list. The name must be non-blank and the list
 * non-null. The list reference is kept as passed, and ToString returns the name.
 */
namespace Telvonex.Web.FirmwareLegacy;

using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;

[Obsolete("Use the new Firmware API instead")]
public class Product {
	public Product(string name, IEnumerable<FirmwareInfo> firmwareList) {
		Parameter.RequiresNotNullOrWhiteSpace(name);
		Parameter.RequiresNotNull(firmwareList);

		this.Name = name;
		this.FirmwareList = firmwareList;
	}

	public IEnumerable<FirmwareInfo> FirmwareList { get; private set; }

	public string Name { get; private set; }

	public override string ToString() {
		return this.Name;
	}
}
