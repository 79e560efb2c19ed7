// Stand-ins for third-party engine packages; each package has its own file here.
